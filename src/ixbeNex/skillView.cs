/*
 * Drives the skill-upgrade screen for the current player role. It shows one of two five-skill
 * trees, lets the player pick a skill, shows that skill's current and next-level text, and spends
 * skill points to raise its level. Start finds every widget by child name under the Canvas, wires
 * the buttons, builds index-keyed lists of item buttons and line images, starts DOTween slide-in
 * tweens, and then calls keyPage to open the general tree. mCurView and mCurSelectedIdx are shared
 * by every handler, and each refresh method branches on them to pick the tree and the role
 * getters. keyBack slides the panels out and has UIManager load the city view once the last tween
 * completes.
 */
using DG.Tweening;
using lormeRel;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{

    public class SkillView : MonoBehaviour
    {

        /// <summary>
        /// Which tree is showing. skill_view_none is only the starting value of mCurView, so the
        /// first keyPage call from Start never matches the current view and is not skipped.
        /// </summary>
        public enum skill_view
        {
            skill_view_none = -1,
            skill_view_special = 0,
            skill_view_normal = 1,
        }


        /// <summary>
        /// Root under which every widget is looked up by name. If a child is renamed in the
        /// hierarchy, the matching Find returns null and the chained call throws.
        /// </summary>
        private GameObject mCanvas;
        /// <summary>
        /// Role captured once in Start from PlayerData. All skill levels and skill points are read
        /// from and written to this object.
        /// </summary>
        private PlayerRole mRole;
        private Button mNormalPage;
        private Button mSpecialPage;
        private Image mSelectedIcon;
        /// <summary>
        /// Created on the first successful point spend in keyAddPoint and reused afterwards.
        /// </summary>
        private SkeletonGraphic mAddpointEft;

        private skill_view mCurView = skill_view.skill_view_none;
        /// <summary>
        /// Item buttons in skill-index order: index i in this list is the index passed to the
        /// role's getters and setters.
        /// </summary>
        private List<Button> mSpecialItems = new List<Button>();
        private List<Button> mNormalItems = new List<Button>();
        /// <summary>
        /// Images keyed by skill index 0 to 4. When that skill's level is above zero,
        /// updateLineState makes them fully opaque.
        /// </summary>
        private Dictionary<int, List<Image>> mNormalLines = new Dictionary<int, List<Image>>();
        private Dictionary<int, List<Image>> mSpecialLines = new Dictionary<int, List<Image>>();

        /// <summary>
        /// Index of the highlighted item in the current tree, or -1 for none. It starts at 0, so
        /// the first keyPage call, with mCurView still none, takes its else branch and hides the
        /// edge of special item 0.
        /// </summary>
        private int mCurSelectedIdx;

        // Use this for initialization
        private void Start()
        {
            // The role is read once here. If mCurUsedPlayIdx changes while the screen is open,
            // mRole keeps the old role, while updateExp and updateLevel read the new one from
            // PlayerData.
            mCanvas = this.transform.Find("Canvas").gameObject;
            mRole = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];

            mNormalPage = mCanvas.transform.Find("img_skillbg_1").Find("btn_generic_1").GetComponent<Button>();
            mSpecialPage = mCanvas.transform.Find("img_skillbg_1").Find("btn_assault_1").GetComponent<Button>();
            mNormalPage.onClick.AddListener(delegate { keyPage(skill_view.skill_view_normal); });
            mSpecialPage.onClick.AddListener(delegate { keyPage(skill_view.skill_view_special); });

            Transform normal = mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1 (1)");
            Transform special = mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1");
            Vector3 pos = mNormalPage.GetComponent<RectTransform>().localPosition;
            Vector3 pos2 = mSpecialPage.GetComponent<RectTransform>().localPosition;
            Vector3 pos3 = normal.localPosition;

            // The tabs and the general tree are moved 600 units left and tweened back to their
            // starting x over 0.5 seconds. For example, a tab at x = 100 is set to -500 and slides
            // to 100. The assault tree is not offset here.
            pos.x -= 600;
            mNormalPage.GetComponent<RectTransform>().localPosition = pos;
            pos2.x -= 600;
            mSpecialPage.GetComponent<RectTransform>().localPosition = pos2;

            pos3.x -= 600;
            normal.localPosition = pos3;
            normal.DOLocalMoveX(pos3.x + 600, 0.5f);



            mNormalPage.GetComponent<RectTransform>().DOLocalMoveX(pos.x + 600, 0.5f);
            mSpecialPage.GetComponent<RectTransform>().DOLocalMoveX(pos2.x + 600, 0.5f);

            // The detail panel starts 200 units below its position and rises back into place over
            // the same 0.5 seconds.
            Transform count3 = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4");
            Vector3 pos5 = count3.localPosition;
            pos5.y -= 200;
            count3.localPosition = pos5;
            count3.DOLocalMoveY(pos5.y + 200, 0.5f);

            // Item buttons are children of the tree container. Their names run from 6 to 10 in the
            // general tree and from 1 to 5 in the assault tree.
            Button normal_item_1 = normal.Find("btn_skillicon_6").GetComponent<Button>();
            Button normal_item_2 = normal.Find("btn_skillicon_7").GetComponent<Button>();
            Button normal_item_3 = normal.Find("btn_skillicon_8").GetComponent<Button>();
            Button normal_item_4 = normal.Find("btn_skillicon_9").GetComponent<Button>();
            Button normal_item_5 = normal.Find("btn_skillicon_10").GetComponent<Button>();

            // Items 8 and 9 are added in swapped order, so list index 2 is btn_skillicon_9 and
            // index 3 is btn_skillicon_8. The list index, not the button name, is the skill index
            // sent to the role.
            mNormalItems.Add(normal_item_1);
            mNormalItems.Add(normal_item_2);
            mNormalItems.Add(normal_item_4);
            mNormalItems.Add(normal_item_3);
            mNormalItems.Add(normal_item_5);

            // Each listener passes a literal index rather than a shared loop variable, so every
            // closure keeps its own value.
            mNormalItems[0].onClick.AddListener(delegate {keyNorItemSelected(0) ; });
            mNormalItems[1].onClick.AddListener(delegate { keyNorItemSelected(1); });
            mNormalItems[2].onClick.AddListener(delegate { keyNorItemSelected(2); });
            mNormalItems[3].onClick.AddListener(delegate { keyNorItemSelected(3); });
            mNormalItems[4].onClick.AddListener(delegate { keyNorItemSelected(4); });

            // Large icon in the detail panel; updateSkillSelected copies the selected item's
            // sprite into it.
            mSelectedIcon = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("img_skillicon_0").GetComponent<Image>();
            //addpoint
            mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("img_points").Find("btn_points").GetComponent<Button>().onClick.AddListener(keyAddPoint);
            // back
            mCanvas.transform.Find("img_skillbg_1").Find("img_gold_1").Find("btn_gold_1").GetComponent<Button>().onClick.AddListener(keyBack);


            Button special_item_1 = special.Find("btn_skillicon_1").GetComponent<Button>();
            Button special_item_2 = special.Find("btn_skillicon_2").GetComponent<Button>();
            Button special_item_3 = special.Find("btn_skillicon_3").GetComponent<Button>();
            Button special_item_4 = special.Find("btn_skillicon_4").GetComponent<Button>();
            Button special_item_5 = special.Find("btn_skillicon_5").GetComponent<Button>();

            // Same swapped order as the general tree: index 2 is btn_skillicon_4 and index 3 is
            // btn_skillicon_3.
            mSpecialItems.Add(special_item_1);
            mSpecialItems.Add(special_item_2);
            mSpecialItems.Add(special_item_4);
            mSpecialItems.Add(special_item_3);
            mSpecialItems.Add(special_item_5);


            mSpecialItems[0].onClick.AddListener(delegate { keySpecialItemSelected(0); });
            mSpecialItems[1].onClick.AddListener(delegate { keySpecialItemSelected(1); });
            mSpecialItems[2].onClick.AddListener(delegate { keySpecialItemSelected(2); });
            mSpecialItems[3].onClick.AddListener(delegate { keySpecialItemSelected(3); });
            mSpecialItems[4].onClick.AddListener(delegate { keySpecialItemSelected(4); });

            // All five keys are added up front because updateLineState indexes mNormalLines[i] for
            // i from 0 to 4, and a missing key would throw KeyNotFoundException.
            mNormalLines.Add(0, new List<Image>());
            mNormalLines.Add(1, new List<Image>());
            mNormalLines.Add(2, new List<Image>());
            mNormalLines.Add(3, new List<Image>());
            mNormalLines.Add(4, new List<Image>());

            // Skill 0's entry is the tree container's own Image, so learning skill 0 makes the
            // tree background opaque. Skills 1 and 3 each own two line images.
            mNormalLines[0].Add(normal.GetComponent<Image>());
            mNormalLines[1].Add(normal.Find("img_skil_3").GetComponent<Image>());
            mNormalLines[1].Add(normal.Find("img_skil_5").GetComponent<Image>());
            mNormalLines[2].Add(normal.Find("img_skil_7").GetComponent<Image>());
            mNormalLines[3].Add(normal.Find("img_skil_4").GetComponent<Image>());
            mNormalLines[3].Add(normal.Find("img_skil_6").GetComponent<Image>());
            mNormalLines[4].Add(normal.Find("img_skil_8").GetComponent<Image>());

            mSpecialLines.Add(0, new List<Image>());
            mSpecialLines.Add(1, new List<Image>());
            mSpecialLines.Add(2, new List<Image>());
            mSpecialLines.Add(3, new List<Image>());
            mSpecialLines.Add(4, new List<Image>());

            // In the assault tree, skill 0 again owns the container Image, skill 3 owns five line
            // images, and skill 4 owns img_skil_2.
            mSpecialLines[0].Add(special.GetComponent<Image>());
            mSpecialLines[1].Add(special.Find("img_skil_3").GetComponent<Image>());
            mSpecialLines[1].Add(special.Find("img_skil_5").GetComponent<Image>());
            mSpecialLines[2].Add(special.Find("img_skil_4").GetComponent<Image>());
            mSpecialLines[2].Add(special.Find("img_skil_6").GetComponent<Image>());
            mSpecialLines[3].Add(special.Find("img_skil_7").GetComponent<Image>());
            mSpecialLines[3].Add(special.Find("img_skil_8").GetComponent<Image>());
            mSpecialLines[3].Add(special.Find("img_skil_9").GetComponent<Image>());
            mSpecialLines[3].Add(special.Find("img_skil_10").GetComponent<Image>());
            mSpecialLines[3].Add(special.Find("img_skil_11").GetComponent<Image>());
            mSpecialLines[4].Add(special.Find("img_skil_2").GetComponent<Image>());

            // The top bar, gold panel and role panel start 100 units above their positions and
            // drop back down over 0.5 seconds.
            Transform count1 = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_2");
            Transform count2 = mCanvas.transform.Find("img_skillbg_1").Find("img_gold_1");
            Transform count4 = mCanvas.transform.Find("img_role");

            Vector3 pos6 = count1.localPosition;
            pos6.y += 100;
            count1.localPosition = pos6;

            Vector3 pos7 = count2.localPosition;
            pos7.y += 100;
            count2.localPosition = pos7;

            Vector3 pos8 = count4.localPosition;
            pos8.y += 100;
            count4.localPosition = pos8;

            count1.DOLocalMoveY(pos6.y-100, 0.5f);
            count2.DOLocalMoveY(pos7.y-100, 0.5f);
            count4.DOLocalMoveY(pos8.y -100, 0.5f);
            //default
            keyPage(skill_view.skill_view_normal);
            // The keyPage call above needs the item lists, line dictionaries and mSelectedIcon
            // already filled, because it selects item 0 at once. It also runs updateLineState, so
            // the later call repeats that work for the same view.
            updateGold();
            updateExp();
            updateLevel();
            updateLineState();
            updateSkillpointNum();
        }


        /// <summary>
        /// Switches trees. It clears the highlight in the old tree, dims the inactive tab to half
        /// brightness, selects item 0 of the new tree, shows only the new tree's container, and
        /// refreshes lines and item labels. Clicking the tab that is already active returns at
        /// once, without a sound.
        /// </summary>
        public void keyPage(skill_view viewidx)
        {
            if (this.mCurView == viewidx) return;

            // The selection is cleared before mCurView changes, so the old index is used with the
            // old tree's list. After this, the item-selection handlers can assume that
            // mCurSelectedIdx, if set, belongs to their own tree.
            if (this.mCurSelectedIdx != -1)
            {
                if (this.mCurView == skill_view.skill_view_normal)
                {
                    this.mNormalItems[mCurSelectedIdx].transform.Find("edage").gameObject.SetActive(false);
                }
                else
                {
                    this.mSpecialItems[mCurSelectedIdx].transform.Find("edage").gameObject.SetActive(false);
                }
                this.mCurSelectedIdx = -1;
            }

            mCurView = viewidx;

            if (this.mCurView == skill_view.skill_view_normal)
            {
                mNormalPage.GetComponent<Image>().color = Color.white;
                mSpecialPage.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                keyNorItemSelected(0);
                mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1 (1)").gameObject.SetActive(true);
                mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1").gameObject.SetActive(false);
            }
            else
            {
                mNormalPage.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                mSpecialPage.GetComponent<Image>().color = Color.white;
                keySpecialItemSelected(0);
                mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1 (1)").gameObject.SetActive(false);
                mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1").gameObject.SetActive(true);
            }

            // Lines and item labels are refreshed only after mCurView is updated, since both
            // methods branch on it to pick the tree.
            this.updateLineState();
            this.updateSkillItemState();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Moves the highlight edge from the previous item to item idx in the general tree, then
        /// refreshes the detail panel. mCurSelectedIdx must be -1 or a general-tree index on entry,
        /// which keyPage ensures when switching trees.
        /// </summary>
        public void keyNorItemSelected(int idx)
        {
            if (mCurSelectedIdx != -1)
            {
                mNormalItems[mCurSelectedIdx].transform.Find("edage").gameObject.SetActive(false);
            }

            mCurSelectedIdx = idx;
            mNormalItems[mCurSelectedIdx].transform.Find("edage").gameObject.SetActive(true);
            updateSkillSelected();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Assault-tree counterpart of keyNorItemSelected. It likewise depends on keyPage resetting
        /// the index when trees switch.
        /// </summary>
        public void keySpecialItemSelected(int idx)
        {
            if (mCurSelectedIdx != -1)
            {
                mSpecialItems[mCurSelectedIdx].transform.Find("edage").gameObject.SetActive(false);
            }

            mCurSelectedIdx = idx;
            mSpecialItems[mCurSelectedIdx].transform.Find("edage").gameObject.SetActive(true);
            updateSkillSelected();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Makes the line images of every learned skill in the current tree fully opaque, keeping
        /// their RGB. Alpha is only ever raised here, so images of level-0 skills keep whatever
        /// alpha they already have. Example: general skill 1 at level 2 turns img_skil_3 and
        /// img_skil_5 opaque.
        /// </summary>
        public void updateLineState()
        {
            if (this.mCurView == skill_view.skill_view_normal)
            {
                for (int i = 0; i < 5; i++)
                {
                    int level = mRole.getNormalSkillLevel(i);
                    if (level > 0)
                    {
                        for (int j = 0; j < mNormalLines[i].Count; j++)
                        {
                            Color col = mNormalLines[i][j].color;
                            col.a = 1f;
                            mNormalLines[i][j].color = col;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    int level = mRole.getSpecialSkillLevel(i);
                    if (level > 0)
                    {
                        for (int j = 0; j < mSpecialLines[i].Count; j++)
                        {
                            Color col = mSpecialLines[i][j].color;
                            col.a = 1f;
                            mSpecialLines[i][j].color = col;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// For each of the five items in the current tree, a learned skill gets a white normal
        /// button tint and its level shown in txt_skillicon_1. An unlearned skill only has the
        /// label hidden, and its tint is left unchanged.
        /// </summary>
        public void updateSkillItemState()
        {
            if (this.mCurView == skill_view.skill_view_normal)
            {
                for (int i = 0; i < 5; i++)
                {
                    Text levelText = mNormalItems[i].transform.Find("txt_skillicon_1").GetComponent<Text>();

                    if (mRole.getNormalSkillLevel(i) > 0)
                    {
                        ColorBlock clb = mNormalItems[i].colors;
                        clb.normalColor = Color.white;
                        mNormalItems[i].colors = clb;
                        levelText.text = mRole.getNormalSkillLevel(i) + "";
                        levelText.gameObject.SetActive(true);
                    }
                    else
                    {
                        levelText.gameObject.SetActive(false);
                    }

                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    Text levelText = mSpecialItems[i].transform.Find("txt_skillicon_1").GetComponent<Text>();

                    if (mRole.getSpecialSkillLevel(i) > 0)
                    {
                        ColorBlock clb = mSpecialItems[i].colors;
                        clb.normalColor = Color.white;
                        mSpecialItems[i].colors = clb;
                        levelText.text = mRole.getSpecialSkillLevel(i) + "";
                        levelText.gameObject.SetActive(true);
                    }
                    else
                    {
                        levelText.gameObject.SetActive(false);
                    }

                }
            }
        }

        /// <summary>
        /// Fills the detail panel for the selected item in the current tree and decides whether the
        /// add-point button shows. mCurSelectedIdx must be 0 to 4 here; each call in this class
        /// comes right after a selection is set.
        /// </summary>
        public void updateSkillSelected()
        {
            Button addpointbutton = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("img_points").Find("btn_points").GetComponent<Button>();
            if (this.mCurView == skill_view.skill_view_normal)
            {
                mSelectedIcon.sprite = mNormalItems[mCurSelectedIdx].GetComponent<Image>().sprite;

                structSkill skill = mRole.getNormalSkill(mCurSelectedIdx);
                mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("txt_skillbg_1").GetComponent<Text>().text = skill.mDescrib2;

                Text curImformation = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("txt_skillbg_1 (2)").GetComponent<Text>();
                Text nextImformation = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("txt_skillbg_1 (1)").GetComponent<Text>();
                // The Next text is built for level + 1 before the max-level check. It is then
                // hidden below when the skill is already at mMaxLevel.
                curImformation.text = "Cur:" + mRole.getNormalSkillDesData(mCurSelectedIdx);
                nextImformation.text = "Next:" + mRole.getNormalSkillDesDataByLevel(mCurSelectedIdx, mRole.getNormalSkillLevel(mCurSelectedIdx) + 1);
                nextImformation.gameObject.SetActive(true);

                //cheach lock
                bool isCanOpen = true;
                // Prerequisites are checked only while the skill is unlearned. Once it has a
                // level, further points are limited only by max level and available skill points.
                if (mRole.getNormalSkillLevel(mCurSelectedIdx) == 0)
                {

                    for (int i = 0; i < skill.mlockList.Count; i++)
                    {
                        // Entries below 0 and entries naming this skill itself are skipped, so a
                        // requirement list can hold those without blocking the unlock. The assault
                        // branch below applies the same filter.
                        if (skill.mlockList[i] >= 0 && skill.mlockList[i] != skill.mId) //= -1
                        {
                            // mlockListLevel is read with the same index as mlockList, so the two
                            // lists must line up. Example: mlockList [-1, 7] with mlockListLevel
                            // [0, 2] skips -1 and then needs skill 7 open and at level 2 or more.
                            // Skill 7 at level 1 sets isCanOpen to false.
                            if (!mRole.cheachSkillIsOpen(skill.mlockList[i]) || mRole.getSkillLevel(skill.mlockList[i]) < skill.mlockListLevel[i])
                            {
                                isCanOpen = false;
                                break;
                            }
                        }
                    }
                }

                if (mRole.getNormalSkillLevel(mCurSelectedIdx) >= skill.mMaxLevel)
                {
                    nextImformation.gameObject.SetActive(false);
                }

                // The button shows only if all three hold: level below mMaxLevel, at least one
                // skill point, and prerequisites met. Example: level 3 of max 5 with 0 points
                // hides it.
                if (mRole.getNormalSkillLevel(mCurSelectedIdx) >= skill.mMaxLevel || mRole.SkillPoint <= 0 || !isCanOpen)
                {  /// leveup image
                    addpointbutton.gameObject.SetActive(false);
                }
                else
                {
                    addpointbutton.gameObject.SetActive(true);
                }
            }
            else
            {
                mSelectedIcon.sprite = mSpecialItems[mCurSelectedIdx].GetComponent<Image>().sprite;

                structSkill skill = mRole.getSpecialSkill(mCurSelectedIdx);
                mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("txt_skillbg_1").GetComponent<Text>().text = skill.mDescrib2;

                Text curImformation = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("txt_skillbg_1 (2)").GetComponent<Text>();
                Text nextImformation = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("txt_skillbg_1 (1)").GetComponent<Text>();
                curImformation.text = "Cur:" + mRole.getSpecialSkillDesData(mCurSelectedIdx);
                nextImformation.text = "Next:" + mRole.getSpecialSkillDesDataByLevel(mCurSelectedIdx, mRole.getSpecialSkillLevel(mCurSelectedIdx) + 1);
                nextImformation.gameObject.SetActive(true);

                //cheach lock
                bool isCanOpen = true;
                // As in the general tree, negative entries and entries naming this skill itself
                // are skipped.
                if (mRole.getSpecialSkillLevel(mCurSelectedIdx) == 0)
                {
                    for (int i = 0; i < skill.mlockList.Count; i++)
                    {
                        if (skill.mlockList[i] >= 0 && skill.mlockList[i] != skill.mId && (!mRole.cheachSkillIsOpen(skill.mlockList[i]) || mRole.getSkillLevel(skill.mlockList[i]) < skill.mlockListLevel[i]))
                        {
                            isCanOpen = false;
                            break;
                        }
                    }
                }

                if (mRole.getSpecialSkillLevel(mCurSelectedIdx) >= skill.mMaxLevel)
                {
                    nextImformation.gameObject.SetActive(false);
                }

                if (mRole.getSpecialSkillLevel(mCurSelectedIdx) >= skill.mMaxLevel || mRole.SkillPoint <= 0 || !isCanOpen)
                {  /// leveup image
                    addpointbutton.gameObject.SetActive(false);
                }
                else
                {
                    addpointbutton.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Spends one skill point on the selected skill in the current tree. The only guard here is
        /// SkillPoint; max level and prerequisites are enforced by updateSkillSelected hiding the
        /// button. After the level change, it refreshes the panel, the point count, the lines and
        /// the item labels, then plays the unlock animation over the item.
        /// </summary>
        public void keyAddPoint()
        {
            if (mRole.SkillPoint <= 0)
            {
                return;
            }

            if (mCurView == skill_view.skill_view_normal)
            {
                mRole.setNormalSkillLevel(mCurSelectedIdx, mRole.getNormalSkillLevel(mCurSelectedIdx) + 1);
                mRole.SkillPoint--;
            }
            else
            {
                mRole.setSpecialSkillLevel(mCurSelectedIdx, mRole.getSpecialSkillLevel(mCurSelectedIdx) + 1);
                mRole.SkillPoint--;
            }

            updateSkillSelected();
            updateSkillpointNum();
            updateLineState();
            updateSkillItemState();

            // The effect prefab is loaded and parented to the canvas once, then kept. Later spends
            // reuse it, and Initialize(true) restarts its animation.
            if (mAddpointEft == null)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ui_skillOpen"));
                mAddpointEft = go.GetComponent<SkeletonGraphic>();
                mAddpointEft.rectTransform.parent = mCanvas.GetComponent<RectTransform>();
            }

            mAddpointEft.Initialize(true);
            // Takes the item's world position and subtracts fixed offsets before assigning it as
            // the effect's local position. For example, an item at world (600, 400) puts the
            // effect at local (120, 130).
            Vector2 newpos = Vector2.zero;
            if (mCurView == skill_view.skill_view_normal)
            {
                newpos = mNormalItems[mCurSelectedIdx].GetComponent<RectTransform>().position;
            }
            else
            {
                newpos = mSpecialItems[mCurSelectedIdx].GetComponent<RectTransform>().position;
            }
            newpos.x -= 480;
            newpos.y -= 270;
            mAddpointEft.rectTransform.localPosition = newpos;
            Camera.main.SendMessage("playeSound", "ui_addSkill");
        }

        /// <summary>
        /// Shows the role's remaining skill points; called at start and after each spend.
        /// </summary>
        public void updateSkillpointNum()
        {
            Text addPointText = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4").Find("img_points").Find("txt_points").GetComponent<Text>();
            addPointText.text = "" + mRole.SkillPoint;
        }

        /// <summary>
        /// Gold is read from PlayerData, not from mRole, and is set only when Start runs.
        /// </summary>
        public void updateGold()
        {
            mCanvas.transform.Find("img_skillbg_1").Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>().text = "" + PlayerData.Gold;
        }

        /// <summary>
        /// Fill is Experience divided by nextLevelExp as floats, so 30 of 120 gives 0.25. The role
        /// is read fresh from PlayerData rather than from mRole.
        /// </summary>
        public void updateExp()
        {
            mCanvas.transform.Find("img_role").Find("role_blood_2").GetComponent<Image>().fillAmount = (float)(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience) / (float)(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp());
        }

        /// <summary>
        /// The stored level is shown plus one, so a Level of 0 reads LV. 1.
        /// </summary>
        public void updateLevel()
        {
            mCanvas.transform.Find("img_role").Find("txt_lv_1").GetComponent<Text>().text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);
        }



        /// <summary>
        /// Records the city view as the next view before starting the exit tweens. The actual load
        /// happens later, in actionExitCallBack.
        /// </summary>
        public void keyBack()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_city);
            actionExit();

            // Play the sound:
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Disables the EventSystem so no button can be clicked during the exit. It then slides
        /// each panel from its current position over 0.5 seconds, each toward the side it entered
        /// from in Start: trees 900 left, tabs 700 left, detail panel 200 down, and top pieces 100
        /// up.
        /// </summary>
        private void actionExit()
        {
            GameObject.Find("EventSystem").SetActive(false);

            //level skill
            Transform normal = mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1 (1)");
            Transform special = mCanvas.transform.Find("img_skillbg_1").Find("img_skil_1");
            Vector3 pos = mNormalPage.GetComponent<RectTransform>().localPosition;
            Vector3 pos2 = mSpecialPage.GetComponent<RectTransform>().localPosition;
            Vector3 pos3 = normal.localPosition;
            Vector3 pos4 = special.localPosition;

            normal.DOLocalMoveX(pos3.x - 900, 0.5f);
            special.DOLocalMoveX(pos4.x - 900, 0.5f);

            mNormalPage.GetComponent<RectTransform>().DOLocalMoveX(pos.x - 700, 0.5f);
            mSpecialPage.GetComponent<RectTransform>().DOLocalMoveX(pos2.x - 700, 0.5f);

            Transform count3 = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_4");
            Vector3 pos5 = count3.localPosition;
            count3.DOLocalMoveY(pos5.y - 200, 0.5f);


            Transform count1 = mCanvas.transform.Find("img_skillbg_1").Find("img_skillbg_2");
            RectTransform count2 = mCanvas.transform.Find("img_skillbg_1").Find("img_gold_1").GetComponent<RectTransform>();
            RectTransform count4 = mCanvas.transform.Find("img_role").GetComponent<RectTransform>();
            Vector3 pos6 = count1.localPosition;
            Vector3 pos7 = count2.localPosition;
            Vector3 pos8 = count4.localPosition;
            count1.DOLocalMoveY(pos6.y + 100, 0.5f);
            count2.DOLocalMoveY(pos7.y + 100, 0.5f);
            // Only this tween carries the completion callback. All exit tweens last 0.5 seconds,
            // so loading waits until the whole slide-out has played.
            count4.DOLocalMoveY(pos8.y + 100, 0.5f).OnComplete(actionExitCallBack);
        }

        /// <summary>
        /// Loads the view that keyBack recorded with setNextView.
        /// </summary>
        private void actionExitCallBack()
        {
            Camera.main.GetComponent<UIManager>().loadView();
        }
    }


}
