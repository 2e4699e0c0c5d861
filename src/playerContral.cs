using UnityEngine;
using lormeRel;

// SKELETON: members only, behaviour to come.
public class playerContral : MonoBehaviour
{
    public float AvoidInjureTime;
    public float mMoveSpeed;
    public float mBulletTime;
    public Spine.AnimationState spineAnimationState;
    public structWeapon CurWeaponData;
    public int UsedGunIdx;
    public int TriedGunIdx = -1;
    public playerWeapon CurTriedGun;
    public int CurUsedGun;

    public void excuteDamage(float damage) { }
    public float HpPecent() { return 1f; }
    public float getDamage() { return 0f; }
    public void PickUpGun(int weaponId, int bulletNum) { }
    public void ThrowGun() { }
    public void changeGun(bool next) { }
    public void UpdateBulletNum() { }
    public bool useHpNum() { return false; }
    public void addHp(float percent) { }
    public void setSlowDown(float factor, float duration) { }
    public void addFlog() { }
    public void RemoveFlog() { }
    public void StandBy() { }
    public void DisJoyStick() { }
    public void updateBossHp(float percent) { }
    public StEvdanorPoint flushPoint(GameObject map, StEvdanorGraph graph) { return null; }
}
