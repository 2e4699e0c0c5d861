/*
 * Treats this object's box or circle collider as an area that hides things. Each frame it tests
 * every role's position against that area instead of using trigger events. When the local player
 * is inside, this object's sprite and its direct children's sprites fade to 25% alpha. When
 * another role is inside, that role's mLittleMap renderer is disabled. Leaving undoes either
 * change, and each role's InMask flag follows whether the role is in mInsertRoles.
 */
using System.Collections.Generic;
using Evdanor.RoleControllers;
using NetGame;
using UnityEngine;

public class MaskLayer : MonoBehaviour
{
    private List<SpriteRenderer> render = new List<SpriteRenderer>();
    private List<RoleManager> mInsertRoles = new List<RoleManager>();
    BoxCollider2D box2d;
    CircleCollider2D circle2D;
    bool insert;
    // Use this for initialization
    void Start()
    {
        SpriteRenderer r = GetComponent<SpriteRenderer>();
        if (r != null)
        {
            render.Add(r);
        }
        // Only direct children are collected, not deeper descendants.
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            SpriteRenderer r1 = transform.GetChild(i).GetComponent<SpriteRenderer>();
            if (r1 != null)
            {
                render.Add(r1);
            }
        }
        box2d = GetComponent<BoxCollider2D>();
        circle2D = GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Global.mGameState == Game_State.Game_State_end)
        {
            return;
        }
        for (int i = mInsertRoles.Count - 1; i >= 0; i--)
        {
            // Null entries are skipped and stay in the list.
            if (mInsertRoles[i] == null)
            {
                continue;
            }
            if (!inBox(mInsertRoles[i].transform.position))
            {
                // When the local player leaves, the shared sprites go back to full colour; any
                // other role that leaves gets its little-map renderer back.
                if (mInsertRoles[i] == RoleManager.s_LocalInstance)
                {
                    for (int n = 0; n < render.Count; n++)
                    {
                        render[n].color = Color.white;
                    }
                }
                else
                {
                    mInsertRoles[i].mLittleMap.enabled = true;
                }

                mInsertRoles[i].InMask = false;
                mInsertRoles.RemoveAt(i);
            }
        }
        for (int i = 0; i < GameManager.Instance.mRoles.Count; i++)
        {
            if (GameManager.Instance.mRoles[i] == null)
            {
                continue;
            }
            // Roles already inside are not processed again, so the fade or hide runs once per
            // entry.
            if (!mInsertRoles.Contains(GameManager.Instance.mRoles[i]))
            {
                if (inBox(GameManager.Instance.mRoles[i].transform.position))
                {
                    if (GameManager.Instance.mRoles[i] == RoleManager.s_LocalInstance)
                    {
                        for (int n = 0; n < render.Count; n++)
                        {
                            Color c = Color.white;
                            c.a = 0.25f;
                            render[n].color = c;
                        }
                    }
                    else
                    {
                        GameManager.Instance.mRoles[i].mLittleMap.enabled = false;
                    }
                    mInsertRoles.Add(GameManager.Instance.mRoles[i]);
                    GameManager.Instance.mRoles[i].InMask = true;
                }
            }
        }
    }

    bool inBox(Vector2 p)
    {
        bool v = false;
        // The box is tried first, and the circle is used only when there is no box.
        if (box2d != null)
        {
            Vector2 size = box2d.size;
            Vector2 offset = box2d.offset;
            Vector2 bpos = transform.position;
            bpos += offset;
            // Moves from the centre to the bottom-left corner that Rect expects. For example,
            // position (0,0), offset (1,0) and size (4,2) give a rect from (-1,-1) to (3,1).
            bpos.x -= size.x / 2.0f;
            bpos.y -= size.y / 2.0f;

            Rect r = new Rect();
            r.size = size;
            r.position = bpos;
            if (r.Contains(p))
            {
                v = true;
            }
        }
        else if (circle2D != null)
        {
            // The circle test measures from the transform position and does not add the collider
            // offset.
            Vector2 pos = transform.position;
            if (Vector2.Distance(p, pos) <= circle2D.radius)
            {
                v = true;
            }
        }
        // With neither collider present, nothing counts as inside.
        return v;
    }
}
