/*
 * Drives the menu screens the way the start joins them. Typed Program.Call, Tap and Touch reach
 * what a player can, and Run.Own reaches the private handlers that the screens wire in code. Each
 * test boots a fresh folder into the main menu, opens a view and presses its handlers with a
 * second of engine time after each, then checks PlayerData. Most tests boot the same folder again
 * through Reload, so the checked values must have been saved. Live and Cell read whatever is
 * active at that moment, so they follow the screen currently open.
 */
using System;
using System.Linq;
using ixbeNex;
using lormeRel;
using UnityEngine;
using Xunit;
using Program = GameStart.Program;

namespace Game.Tests
{
    // The menu screens as the start joins them: main menu, city hub and the screens and dialogs
    // behind its buttons, driven by the handlers their buttons run.
    public class MenuTests
    {
        // A new profile past the tutorials (flags set as the first level, the arsenal, the equip
        // and the upgrade screens set them), in the main menu.
        static string Boot(bool tutored = true)
        {
            string dir = Run.Boot();
            // Six seconds take the start past its five-second logo into the main menu before any
            // flag is set.
            EngineLoop.Run(6);
            if (tutored)
            {
                // The chained assignment sets all four tutorial flags to true; with tutored false
                // they keep the new profile's values, which the arsenal test relies on.
                PlayerData.mIsTeachGame0 = PlayerData.mIsTeachAddeuip = PlayerData.mIsTeachUpgrade = PlayerData.mIsTeachEquip = true;
            }
            return dir;
        }

        // The same folder started again: the profile comes back from pdata.assets.
        static void Reload(string dir)
        {
            Run.Boot(dir);
            EngineLoop.Run(6);
        }

        static void Open(string view)
        {
            // The view is named first and then loaded, and the second of engine time lets it
            // appear before a press looks for it.
            Program.Call("ixbeNex.UIManager", "setNextView", view);
            Program.Call("ixbeNex.UIManager", "loadView");
            EngineLoop.Run(1);
        }

        static void Press(string type, string method, params string[] args)
        {
            Program.Call(type, method, args);
            EngineLoop.Run(1);
        }

        // A handler that the screen wires in code (private, out of a typed call's reach), run by
        // the test itself.
        static void Press<T>(string method, params object[] args) where T : Component
        {
            // Run.Own invokes the named method, private ones included, on the first active
            // component of T, and chooses the overload by argument count and types.
            Run.Own<T>(method, args);
            EngineLoop.Run(1);
        }

        static T Live<T>() where T : Component
        {
            // Returns null when no active object carries T, which the tests use to check that a
            // dialog did not open.
            return EngineLoop.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        static GameObject Cell(int idx)
        {
            // Cells come from the first live ScrollList and are null where the list has not built
            // that index.
            return Live<ScrollList>().getCellAtIdx(idx);
        }

        // A list cell dragged up out of the list and dropped at the middle of the screen, where
        // the slots of the blank layout sit.
        static void Drag(int idx)
        {
            // The finger goes down on the cell at y 100, drags to 200 and lifts at 360, with a
            // second of engine time after each step.
            Press<EquipView2>("ListCellStartTouch", new Vector2(640, 100), Vector2.zero, Cell(idx), idx);
            Press<EquipView2>("ListCellDrag", new Vector2(640, 200));
            Press<EquipView2>("ListCellTouchEnd", new Vector2(640, 360), Vector2.zero, Cell(idx));
        }

        // A finger on the screen's list at this point of the world (the screen's centre is its origin).
        static void Touch(string screen, string phase, Vector3 at)
        {
            // World coordinates are shifted by half the screen, so on a 1280 by 720 screen the
            // centre (0, 0) becomes "640,360" and a point 100 up becomes "640,460".
            Program.Touch(phase, screen + "(Clone)/Canvas/ListView", (at.x + Screen.width / 2f) + "," + (at.y + Screen.height / 2f));
            // Only one frame passes, so a down and the up that follows it come one frame apart.
            EngineLoop.Frame();
        }

        static string Path(GameObject go)
        {
            // cellTouched takes the cell as its parent's name and its own name joined by a slash.
            return go.transform.parent.name + "/" + go.name;
        }

        [Fact]
        public void StartGoesToTheCityWhoseButtonsOpenEachMenuScreen()
        {
            Boot();
            Press("ixbeNex.MianView", "keyStart");
            Assert.NotNull(Live<CityView>());
            foreach ((string key, Type screen) in new[] { ("keyEquip", typeof(EquipView2)), ("keyUpgrade", typeof(UpgradeView)),
                ("keySkillView", typeof(ArsenalView)), ("keyShop", typeof(ShopView)) })
            {
                // Each city key opens its screen, which is found by its runtime type; keyBack is
                // then called on that type, and the city must be live again before the next key is
                // pressed.
                Press<CityView>(key);
                EngineLoop.Run(2);
                Assert.NotNull(EngineLoop.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.GetComponent(screen) != null));
                Run.Own(screen, "keyBack");
                EngineLoop.Run(3);
                Assert.NotNull(Live<CityView>());
            }
            Press<CityView>("keyInfo");
            Assert.NotNull(Live<CharacterInfo>());
        }

        [Fact]
        public void EquipPutsTheDraggedGunAndVestOnTheRoleAndSavesThem()
        {
            string dir = Boot();
            // addWeapon and addEquip return the new owned items, and mId is the owned index that
            // the role slots store, not the table ids 4 or 0.
            int gun = PlayerData.addWeapon(4).mId;
            int vest = PlayerData.addEquip(0).mId;
            Open("ui_view_equip");
            // keyWeapon with 1, then Drag(0), puts the new gun in slot 1, as the check after the
            // reload shows.
            Press<EquipView2>("keyWeapon", 1);
            Drag(0);
            Press("ixbeNex.EquipView2", "keyEquip", "1");
            Drag(0);
            // The reload shows that both items and their mIsUsed flags were saved.
            Reload(dir);
            PlayerRole role = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
            Assert.Equal(gun, role.mCurUsedWeapon[1]);
            Assert.Equal(vest, role.mCurUsedVest);
            Assert.True(PlayerData.getWeaponByGetIdx(gun).mIsUsed && PlayerData.getEquipByGetIdx(vest).mIsUsed);

            // Slot 1 dragged off while an unworn gun is picked on its tab: slot 2 keeps its gun.
            int second = PlayerData.addWeapon(2).mId;
            PlayerData.addWeapon(3);
            // Slot 2 is filled by hand, with mIsUsed set the way equipping sets it.
            role.mCurUsedWeapon[2] = second;
            PlayerData.getWeaponByGetIdx(second).mIsUsed = true;
            Open("ui_view_equip");
            Press<EquipView2>("keyWeapon", 1);
            // A down and an up on cell 2 only pick that unworn gun on the tab; the next test shows
            // that such a tap equips nothing.
            Touch("UI_equip2", "down", Cell(2).transform.position);
            Touch("UI_equip2", "up", Cell(2).transform.position);
            // The slot button is dragged from the centre to y 500 and released there, which takes
            // the gun off slot 1.
            foreach ((string phase, string at) in new[] { ("down", "640,360"), ("drag", "640,500"), ("up", "640,500") })
            {
                Program.Touch(phase, "UI_equip2(Clone)/Canvas/equip_btn_2", at);
            }
            // Slot 1 is empty, shown as -1, while slot 2 and its gun's mIsUsed flag are untouched.
            Assert.Equal(new[] { -1, second }, new[] { role.mCurUsedWeapon[1], role.mCurUsedWeapon[2] });
            Assert.True(PlayerData.getWeaponByGetIdx(second).mIsUsed);
        }

        [Fact]
        public void APlainTapOnAnEquipCellPutsNothingOnWhileADragDoes()
        {
            Boot();
            int gun = PlayerData.addWeapon(4).mId;
            Open("ui_view_equip");
            // The tap on this slot button must hit, and the checks below read weapon index 1.
            Assert.True(Program.Tap("UI_equip2(Clone)/Canvas/equip_btn_2"));
            Vector3 cell = Cell(0).transform.position;
            Touch("UI_equip2", "down", cell);
            // A down and an up at the same point do not equip the gun.
            Touch("UI_equip2", "up", cell);
            Assert.NotEqual(gun, PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1]);
            Touch("UI_equip2", "down", cell);
            // Moving 100 up before lifting at the centre makes the touch a drag, and the gun lands
            // in slot 1.
            Touch("UI_equip2", "drag", cell + new Vector3(0, 100));
            Touch("UI_equip2", "up", Vector3.zero);
            Assert.Equal(gun, PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1]);
        }

        [Fact]
        public void UpgradeChargesTheLevelPriceInGoldAndSavesTheLevel()
        {
            string dir = Boot();
            Open("ui_view_upgrade");
            // The handgun goes from level 0 to level 1 on attribute 0 for 112 gold, (0.12 x 1² +
            // 1) x 100, the same formula that the next test prices at level 10.
            Press("ixbeNex.UpgradeView", "keyUpGrade");
            Reload(dir);
            playerWeapon handgun = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[0].mCurUsedWeapon[0]);
            Assert.Equal(1, handgun.getLevel(0));
            Assert.Equal(1000 - 112, PlayerData.Gold);
        }

        [Fact]
        public void UpgradeNeedsTheFormulaPriceInGoldAndStopsAtLevelTen()
        {
            Boot();
            playerWeapon handgun = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[0].mCurUsedWeapon[0]);
            for (int i = 0; i < 4; i++)
            {
                // All four attributes are set to level 9, so the next press prices level 10.
                handgun.setLevel(i, 9);
            }
            // (0.12 x 10² + 1) x 100, which the game's float arithmetic makes 1299
            PlayerData.Gold = 1298;
            Open("ui_view_upgrade");
            Press("ixbeNex.UpgradeView", "keyUpGrade");
            // One gold short, the level and the gold stay as they were and the shop dialog opens
            // instead.
            Assert.Equal(9, handgun.getLevel(0));
            Assert.Equal(1298, PlayerData.Gold);
            Assert.NotNull(Live<ShopDialog>());
            PlayerData.Gold = 5000;
            Press("ixbeNex.UpgradeView", "keyUpGrade");
            // The second press, at level 10, charges nothing, so only one 1299 comes off the 5000.
            Press("ixbeNex.UpgradeView", "keyUpGrade");
            Assert.Equal(10, handgun.getLevel(0));
            Assert.Equal(5000 - 1299, PlayerData.Gold);
        }

        [Fact]
        public void BoxesBoughtInTheShopGrantTheirRolledDropsAndSaveThem()
        {
            string dir = Boot();
            Open("ui_view_shop");
            // keyBuy(15) only selects shop item 15; no box dialog opens until keyBuy2 confirms the
            // buy.
            Press<ShopView>("keyBuy", 15);
            Assert.Null(Live<OpenBoxDialog>());
            Press("ixbeNex.ShopView", "keyBuy2");
            Assert.Equal(5, Live<OpenBoxDialog>().m_BoxNum);
            Press("ixbeNex.OpenBoxDialog", "keyOpenAll");
            Reload(dir);
            // Five boxes cost 300 gold, and their five drops join the one starting weapon.
            Assert.Equal(1000 - 300, PlayerData.Gold);
            Assert.Equal(1 + 5, PlayerData.mListWeapon.Count + PlayerData.mListEquip.Count);
        }

        [Fact]
        public void BoxRollPicksFromTheWeightedGroupAndTheLastOfFiveBoxTwoIsFromGroupCByItsSplit()
        {
            Boot();
            BoxData.DataInfo box = BoxData.s_Instance.df[2];
            // Box 2's drop settings are overwritten on its table entry before the dialog rolls;
            // with them the test expects four drops from group A and one equip from group C.
            box.m_DropGroupRdm = new[] { 99, 0, 0 };
            box.m_DropTypeRdmB = new[] { 99 };
            box.m_DropTypeRdmC = new[] { 0 };
            // The dialog is made straight from its prefab, and the box index and count are set
            // before the one-second run in which it rolls.
            OpenBoxDialog dialog = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
            dialog.m_BoxIdx = 2;
            dialog.m_BoxNum = 5;
            EngineLoop.Run(1);
            // Skip(1) leaves out the starting handgun, and weapons get 100 added so they can share
            // one array with equip ids: weapon 3 becomes 103 and stays apart from equip 3.
            int[] got = PlayerData.mListWeapon.Values.Skip(1).Select(w => 100 + w.mWeaponId).Concat(PlayerData.mListEquip.Values.Select(e => e.mEquipId)).ToArray();
            int[] a = box.m_DropWeaponIdxA.Select(w => 100 + w).Concat(box.m_DropEquipIdxA).ToArray();
            Assert.Equal(5, got.Length);
            Assert.Equal(4, got.Count(a.Contains));
            Assert.Equal(1, got.Count(box.m_DropEquipIdxC.Contains));
        }

        [Fact]
        public void RealMoneyBuysGrantNothingUntilTheStoreAnswersPaid()
        {
            string dir = Boot();
            Open("ui_view_city");
            // Two real-money buys are started, one from the shop dialog and one from the gift
            // pack, and neither grants diamonds by itself.
            Press<CityView>("keyShopDialog");
            Press<ShopDialog>("keyBuy", 4);
            Press<CityView>("keyPackage");
            Press("ixbeNex.GiftDialog", "keyBuy");
            Assert.Equal(0, PlayerData.Diamond);
            // The store's answer is the host's: the test sends it itself (a typed call may not).
            MianCamera store = Camera.main.GetComponent<MianCamera>();
            // The answer ending in 0 grants nothing; the one ending in 1 does, and after a second
            // mupdateBuy is false again.
            store.PauchesComplete("4,0");
            Assert.Equal(0, PlayerData.Diamond);
            store.PauchesComplete("4,1");
            EngineLoop.Run(1);
            Assert.False(Global.mupdateBuy);
            Reload(dir);
            // The diamonds, the paid total and the bought flag all come back from the save.
            Assert.Equal(100, PlayerData.Diamond);
            Assert.Equal(499, Global.m_playerPayNumber);
            Assert.True(Global.mBuySth);
        }

        [Fact]
        public void SellPaysTheSellPriceRemovesTheGunAndSaves()
        {
            string dir = Boot();
            playerWeapon gun = PlayerData.addWeapon(4);
            gun.setLevel(0, 2);
            Open("ui_view_equip");
            Press<EquipView2>("keyWeapon", 1);
            // Cell 0 is selected through cellTouched with the cell's path and index; keySell then
            // opens the sell dialog, and the dialog's keySell confirms.
            Program.Call("ixbeNex.EquipView2", "cellTouched", Path(Cell(0)), "0");
            Press("ixbeNex.EquipView2", "keySell");
            Press("ixbeNex.SellDialog", "keySell");
            Reload(dir);
            Assert.False(PlayerData.mListWeapon.ContainsKey(gun.mId));
            // The sell price of 300 plus a fifth of the 156 and 207 spent on levels 1 and 2: 363 /
            // 5 is 72 in integer division, so the gold is 1372.
            Assert.Equal(1000 + 300 + (156 + 207) / 5, PlayerData.Gold);
        }

        [Fact]
        public void ArmourSellsForItsPriceAndAFifthOfItsLinearUpgradeSpendButNotWhileWorn()
        {
            string dir = Boot();
            playerEquip cap = PlayerData.addEquip(3);
            // The cap is put on the role by hand, so it is worn when the equip page opens.
            cap.mIsUsed = true;
            PlayerData.mListRole[0].mCurUsedCap = cap.mId;
            playerEquip vest = PlayerData.addEquip(0);
            // Vest attribute 1 is at level 3; at a linear 100 a level, the spend is 100 + 200 +
            // 300.
            vest.SetLevel(1, 3);
            Open("ui_view_upgrade");
            Press("ixbeNex.UpgradeView", "keyPages", "upgrade_page_equip");
            Press("ixbeNex.UpgradeView", "keySell");
            // The first keySell, before cell 1 is picked, opens no sell dialog.
            Assert.Null(Live<SellDialog>());
            Press("ixbeNex.UpgradeView", "CricleCellTouched", Path(Live<CircleList>().getCellAtIdx(1)), "1");
            Press("ixbeNex.UpgradeView", "keySell");
            Press("ixbeNex.SellDialog", "keySell");
            Reload(dir);
            Assert.False(PlayerData.mListEquip.ContainsKey(vest.mId));
            // 80 plus 600 / 5 = 120 gives 1200 gold, and the vest is gone after the reload.
            Assert.Equal(1000 + 80 + (100 + 200 + 300) / 5, PlayerData.Gold);
        }

        [Fact]
        public void ArsenalCraftsTheTutorialGunAndBuysGearAndFragments()
        {
            // Boot(false) leaves the other tutorial flags as a new profile has them, and only
            // mIsTeachGame0 is set.
            string dir = Boot(false);
            PlayerData.mIsTeachGame0 = true;
            Open("ui_view_arsenal");
            // The second gun of the second row, where the guide points.
            Cell(1).transform.Find("item2").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            Press("ixbeNex.ArsenalView", "keyCraft");
            Press("ixbeNex.ArsenalView", "keyPages", "upgrade_page_equip");
            Press<ArsenalView>("keyBuy");
            Press("ixbeNex.ArsenalView", "keyPages", "upgrade_page_items");
            // The 2 fragments of kind 0 that are expected, at 50 gold each, come from these two
            // presses.
            Press("ixbeNex.ArsenalView", "keyAddBuySuiPian");
            Press("ixbeNex.ArsenalView", "keyBuySuipian");
            Reload(dir);
            Assert.True(PlayerData.isGetWeapon(4));
            Assert.Contains(PlayerData.mListEquip.Values, e => e.mEquipId == 0);
            Assert.Equal(new[] { 2, 0, 0, 0 }, new[] { 0, 4, 5, 6 }.Select(PlayerData.getSuiPianNum));
            // The expected gold, 1000 - 800 - 100, charges nothing for the crafted gun.
            Assert.Equal(1000 - 800 - 2 * 50, PlayerData.Gold);
        }

        [Fact]
        public void TheLastGunOfTheArsenalListIsReachedAndBought()
        {
            Boot();
            PlayerData.Gold = PlayerData.Diamond = 1000000;
            // The guns with a BuyType of 0 or more are taken as the arsenal list, two to a row.
            structWeapon[] guns = Global.mWeapons.Values.Where(w => w.BuyType >= 0).ToArray();
            Open("ui_view_arsenal");
            // With two guns to a row, an odd count ends on item1 and an even count on item2: 7
            // guns give 2 - 1, so item1, while 8 guns give item2.
            Assert.True(Program.Tap("mCellItem(Clone)/item" + (2 - guns.Length % 2)));
            // The bag-buy button then buys the selected gun, which the check expects to be the
            // last one.
            Assert.True(Program.Tap("UI_arsenal(Clone)/Canvas/img_arsenalbg_1/txt_equipmentdata/bnt_bagbuy_1"));
            Assert.True(PlayerData.isGetWeapon(guns.Last().mId));
        }

        // The city scrolls its list to the newest level; each cell there reads its own mission and
        // opens it, and a drag brings the first back.
        [Fact]
        public void EachCityCellOpensItsOwnLevelAndADragReachesTheFirst()
        {
            Boot();
            // With level 5 opened, the city scrolls to it, so cell 0 is not built yet.
            PlayerData.OpenedLevel = 5;
            Press("ixbeNex.MianView", "keyStart");
            ScrollList list = Live<ScrollList>();
            Assert.Null(list.getCellAtIdx(0));
            foreach (int level in new[] { 4, 5 })
            {
                GameObject cell = list.getCellAtIdx(level);
                // Each cell's label is its index plus one, so index 4 reads "MISSION-5", and a tap
                // on the cell sets mCurFightLevel to that index.
                Assert.Equal("MISSION-" + (level + 1), cell.transform.Find("mission").GetComponent<UnityEngine.UI.Text>().text);
                Touch("UI_city", "down", cell.transform.position);
                Touch("UI_city", "up", cell.transform.position);
                Assert.Equal(level, PlayerData.mCurFightLevel);
                Press("ixbeNex.MissionDialog", "keyExit");
            }
            Touch("UI_city", "down", Vector3.zero);
            // Four drag steps of 280 carry the finger 1120 to the right, enough to bring cell 0
            // back.
            for (int x = 280; x <= 1120; x += 280)
            {
                Touch("UI_city", "drag", new Vector3(x, 0));
            }
            Touch("UI_city", "up", new Vector3(1120, 0));
            GameObject first = list.getCellAtIdx(0);
            Assert.Equal("MISSION-1", first.transform.Find("mission").GetComponent<UnityEngine.UI.Text>().text);
            Touch("UI_city", "down", first.transform.position);
            Touch("UI_city", "up", first.transform.position);
            Assert.Equal(0, PlayerData.mCurFightLevel);
        }

        [Fact]
        public void CraftingTakesEachFragmentOfTheRecipeOrNothingWhenOneIsShort()
        {
            Boot();
            structWeapon recipe = Global.mWeapons[1];
            // Fragments 1, 2 and 3 are at 5, 2 and 0, so kind 3 is short and the first craft must
            // take nothing.
            PlayerData.setSuiPianNum(1, 5);
            PlayerData.setSuiPianNum(2, 2);
            PlayerData.setSuiPianNum(3, 0);
            Open("ui_view_arsenal");
            Press("ixbeNex.ArsenalView", "keyCraft");
            Assert.Equal(new[] { 5, 2, 0 }, new[] { 1, 2, 3 }.Select(PlayerData.getSuiPianNum));
            Assert.False(PlayerData.isGetWeapon(1));
            PlayerData.setSuiPianNum(3, 1);
            Press("ixbeNex.ArsenalView", "keyCraft");
            // With one fragment of kind 3 the craft succeeds: kinds 2 and 3 fall to 0, and kind 1
            // loses the recipe's count at position 0.
            Assert.Equal(new[] { 5 - recipe.GetSuiPianeNum(0), 0, 0 }, new[] { 1, 2, 3 }.Select(PlayerData.getSuiPianNum));
            Assert.True(PlayerData.isGetWeapon(1));
        }

        [Fact]
        public void ShopSellsCashForDiamondsAndRefusesWhenTheyAreShort()
        {
            string dir = Boot();
            PlayerData.Diamond = 20;
            Open("ui_view_shop");
            // The cash tab's first cell is cash pack 0, bought through its button and the
            // confirmation panel.
            Program.Tap("UI_shop2_0(Clone)/Canvas/btn_cash");
            // The cell's button only opens the confirmation, so the diamonds are still 20 here.
            Program.Tap("UI_shop2_0(Clone)/Canvas/ListView/Viewport/Content/mCellItem(Clone)/Button");
            Assert.Equal(20, PlayerData.Diamond);
            // keyBuy2 confirms the buy: pack 0 costs 10 diamonds and gives 10000 gold, and the
            // later keyBuy(9) with 10 diamonds left leaves HpNum at 1.
            Press("ixbeNex.ShopView", "keyBuy2");
            Press<ShopView>("keyBuy", 9);
            Reload(dir);
            Assert.Equal(10, PlayerData.Diamond);
            Assert.Equal(1000 + 10000, PlayerData.Gold);
            Assert.Equal(1, PlayerData.HpNum);
        }

        // Quit with 1 stamina and started again 400 s later (the saved exit time set back): one
        // more for each 360 s away.
        [Fact]
        public void StaminaRegrowsForTheTimeAwayWhenTheGameStartsAgain()
        {
            string dir = Boot();
            PlayerData.Phy = 1;
            Program.Leave();
            string save = System.IO.Path.Combine(dir, "pdata.assets");
            byte[] data = System.IO.File.ReadAllBytes(save);
            // The first eight bytes of the save are read as a double; taking 400 off it gives one
            // whole 360 s step with 40 s over, so stamina goes from 1 to 2.
            BitConverter.GetBytes(BitConverter.ToDouble(data, 0) - 400).CopyTo(data, 0);
            System.IO.File.WriteAllBytes(save, data);
            Reload(dir);
            Assert.Equal(2, PlayerData.Phy);
        }

        [Fact]
        public void StaminaBuysFiveForFiveDiamondsTenForTenAndRegrowsOneEach360sUpToTen()
        {
            string dir = Boot();
            Open("ui_view_city");
            PlayerData.Phy = 0;
            PlayerData.Diamond = 15;
            Press("ixbeNex.CityView", "keyBuyPhy");
            // keyBuyPhy opens the power dialog, whose keyBuy gives 5 stamina for 5 diamonds.
            Press<BuyPowerDialog>("keyBuy");
            // The 10-for-10 dialog is made from its prefab and set to stamina before its start
            // runs.
            BuyDialog dialog = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/ui_BuyDialog")).GetComponent<BuyDialog>();
            dialog.mBuyType = buyType.buyType_phy;
            EngineLoop.Run(1);
            Press<BuyDialog>("keyBuy");
            // The first keyBuy takes the last 10 diamonds; the second, with none left, opens the
            // shop dialog.
            Press<BuyDialog>("keyBuy");
            Assert.NotNull(Live<ShopDialog>());
            Reload(dir);
            // 0 + 5 + 10 = 15 is saved even though regrowth stops at 10.
            Assert.Equal(15, PlayerData.Phy);
            Assert.Equal(0, PlayerData.Diamond);
            PlayerData.Phy = 8;
            // Three steps of 360 s from 8 would make 11, but regrowth stops at 10.
            EngineLoop.Run(360 * 3);
            Assert.Equal(10, PlayerData.Phy);
        }
    }
}
