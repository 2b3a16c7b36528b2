/*
 * Lists nine numbered enemy kinds and one gold kind.
 */
namespace Solleren {

public enum EnemyType {
    /// <summary>
    /// No explicit values, so ENEMY_1 is 0 and ENEMY_GOLD is 9.
    /// </summary>
    ENEMY_1,
    ENEMY_2,
    ENEMY_3,
    ENEMY_4,
    ENEMY_5,
    ENEMY_6,
    ENEMY_7,
    ENEMY_8,
    ENEMY_9,
    ENEMY_GOLD
}

}
