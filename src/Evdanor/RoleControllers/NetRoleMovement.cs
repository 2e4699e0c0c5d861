using UnityEngine;

namespace Evdanor.RoleControllers
{
    // SKELETON: members only, behaviour to come.
    public class NetRoleMovement : MonoBehaviour
    {
        public float m_Speed;
        public Vector2 m_AIStateSpeed;
        public float m_aiMoveAngle;
        public Quaternion m_curRotate;
        public Vector3 m_patrolStartPos;
        public Rigidbody2D Rigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }
}
