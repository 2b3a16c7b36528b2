using UnityEngine;

/// <summary>
///   MonoBehaviour を継承して作られたコンポーネント型を
///   まとめて取り扱えるための基底クラス。
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    public BaseBehaviour()
    {
    }
}
