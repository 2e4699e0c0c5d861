/*
 * Collects an item once the role comes within 0.5 units: adds one to Global.mCollectionNum under
 * the type's int value, creating the entry at 1 if it is absent, then destroys the item.
 */
using UnityEngine;

public class collectionItem : MonoBehaviour
{
    private GameObject mRole;
    [Tooltip("收集的类型")]
    public collection_type mType;
    // Start is called before the first frame update
    void Awake()
    {
    }
    void Start()
    {
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 curPos = gameObject.transform.position;
        Vector2 rolePos = mRole.transform.position;
        if(Vector2.Distance(curPos,rolePos) <= 0.5f){
            if(Global.mCollectionNum.ContainsKey((int)mType)){
                Global.mCollectionNum[(int)mType]++;
            }else{
                Global.mCollectionNum.Add((int)mType,1);
            }
            Destroy(gameObject);
        }
    }
}
