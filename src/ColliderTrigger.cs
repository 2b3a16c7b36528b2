/*
 * Forwards 2D trigger contacts from this collider to a PlayerController on the same object or a
 * parent, depending on the serialized character type. Awake looks up the controller only for
 * PLAYER, and only stay events are passed on to it. NONE makes every callback return at once.
 */
using UnityEngine;

namespace Solleren
{
	public class ColliderTrigger : MonoBehaviour
	{
		public enum CharacterType
		{
			PLAYER = 0,
			ENEMY = 1,
			NONE = 2,
		}

		[SerializeField] private CharacterType CharaType;

		private PlayerController m_ParentPlayerController;

		void OnTriggerEnter2D(Collider2D collider)
		{
			if (CharaType == CharacterType.NONE)
			{
				return;
			}

			if (CharaType == CharacterType.ENEMY)
			{
			}
		}

		void OnTriggerExit2D(Collider2D collider)
		{
			if (CharaType == CharacterType.NONE)
			{
				return;
			}

			if (CharaType == CharacterType.ENEMY)
			{
			}
		}

		void OnTriggerStay2D(Collider2D collider)
		{
			if (CharaType == CharacterType.NONE)
			{
				return;
			}

			if (CharaType == CharacterType.PLAYER)
			{
				// Awake must already have found a PlayerController on this object or a parent;
				// otherwise the field is null and this call throws.
				m_ParentPlayerController.OnTriggerStay2D(collider);
			}

			if (CharaType == CharacterType.ENEMY)
			{
			}
		}

		public void Awake()
		{
			if (CharaType == CharacterType.NONE)
			{
				return;
			}

			if (CharaType == CharacterType.PLAYER)
			{
				m_ParentPlayerController = GetComponentInParent<PlayerController>();
			}

			if (CharaType == CharacterType.ENEMY)
			{
			}
		}
	}
}
