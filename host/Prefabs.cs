// The prefabs that Resources.Load("Prefabs/...") must give: a character for every player and enemy
// key of the data, and the gold enemy, each with the components, states and events the code uses.
using System;
using Solleren;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scene
    {
        static void BuildPrefabs()
        {
            foreach (JsonNode player in JsonFile("Players"))
                Engine.RegisterPrefab("Prefabs/" + player["prefabName"].Get<string>(), PlayerPrefab(player["prefabName"].Get<string>()));
            int number = 0;
            foreach (JsonNode enemy in JsonFile("Enemies"))
            {
                string key = enemy["key"].Get<string>();
                Engine.RegisterPrefab("Prefabs/" + key, EnemyPrefab(key, (EnemyType)Math.Min(number++, (int)EnemyType.ENEMY_9)));
                string prefabName = enemy["prefabName"].Get<string>();
                if (prefabName != key)
                    Engine.RegisterPrefab("Prefabs/" + prefabName, EnemyPrefab(prefabName, (EnemyType)Math.Min(number - 1, (int)EnemyType.ENEMY_9)));
            }
            Engine.RegisterPrefab("Prefabs/EnemyGold", EnemyPrefab("EnemyGold", EnemyType.ENEMY_GOLD));
        }

        static RuntimeAnimatorController States(params AnimationClip[] clips) => new RuntimeAnimatorController { animationClips = clips };

        static GameObject PlayerPrefab(string name)
        {
            GameObject player = UI(name, null);
            ((RectTransform)player.transform).sizeDelta = new Vector2(200f, 200f);
            player.AddComponent<Image>();
            Animator animator = player.AddComponent<Animator>();
            animator.runtimeAnimatorController = States(
                Loop(Clip("Default", 1f)),
                Loop(Clip("Walk", 1f)),
                Clip("Jump", 0.5f, (0.5f, "OnAnimationJumpComplete")),
                Loop(Clip("FightingPose", 1f)));
            Set(player.AddComponent<PlayerController>(), "PlayerAnimator", animator);

            // The body collider sits on the first child, on the player layer that taps test.
            GameObject body = UI("Body", player.transform);
            body.layer = LayerMask.NameToLayer("Player");
            body.AddComponent<Rigidbody2D>();
            body.AddComponent<CircleCollider2D>().radius = 100f;
            return player;
        }

        static GameObject EnemyPrefab(string name, EnemyType type)
        {
            GameObject enemy = UI(name, null);
            ((RectTransform)enemy.transform).sizeDelta = new Vector2(150f, 150f);
            UI<Image>("Body", enemy.transform);
            EnemyController controller = enemy.AddComponent<EnemyController>();
            controller.EnemyMoveType = type;
            Animator animator = enemy.AddComponent<Animator>();
            animator.runtimeAnimatorController = States(
                Loop(Clip("Walk", 1f)),
                Clip("Dead", 0.5f, (0.05f, "AnimationBloodStart"), (0.5f, "OnAnimationDeadComplete")));
            Set(controller, "EnemyAnimator", animator);
            var poses = new AnimationClip[(int)EnemyType.ENEMY_GOLD + 1];
            for (int i = 0; i < poses.Length; i++)
                poses[i] = Loop(Clip("Enemy" + (i + 1) + "FightingPose", 1f));
            Set(controller, "EnemyAnimation", Clips(enemy, poses));
            Set(controller, "BloodPS", new[] { UI<ParticleSystem>("BloodPS", enemy.transform) });
            CircleCollider2D collider = enemy.AddComponent<CircleCollider2D>();
            collider.radius = 75f;
            Set(controller, "EnemyCollider", collider);
            Set(controller, "EnemyRigidBody", enemy.AddComponent<Rigidbody2D>());
            return enemy;
        }
    }
}
