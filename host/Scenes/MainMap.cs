// The main map scene FE_MainMap: the map with a node for each story night of the level data, a
// bridge between its areas and a node for each survival arena, the HUD with gems and lives, the mail
// box, the debris counter and the billboard (Frontend.cs), the panels FE_MainMap makes from its
// prefabs (talk box, consume panel with its item store and friends' scores, shop, VIP pack, message
// boxes, unlock, more lives, goods got, abilities upgrade, missions board, wiki, game options), and
// the dialog that names the player.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The consumables the consume panel's item store offers: the item table's items, less the life
        /// and the two whose numbers the slot unlocks share (ItemLanSlot1/2).
        /// </summary>
        static readonly ConsumeItemType[] MapStoreItems =
        {
            ConsumeItemType.ConsumeItem_Gain, ConsumeItemType.ConsumeItem_Immunity1, ConsumeItemType.BoostFree, ConsumeItemType.BackOneStepOnce,
            ConsumeItemType.ConsumeItem_Immunity2, ConsumeItemType.ConsumeItem_AttackRange1, ConsumeItemType.ConsumeItem_AttackRange2,
            ConsumeItemType.ConsumeItem_Sandglass, ConsumeItemType.ConsumeItem_Regeneration,
        };

        /// <summary>The abilities the upgrade page offers, in the order of the ability table.</summary>
        static readonly FangAbilityType[] MapUpgradeAbilities =
        {
            FangAbilityType.HpUpgrade, FangAbilityType.FeedHp, FangAbilityType.DrawDistance,
            FangAbilityType.AttackRange, FangAbilityType.CoinMagnet, FangAbilityType.Defence,
        };

        /// <summary>
        /// Builds the whole map scene under one UI anchor and fills FE_MainMap's fields. The panel
        /// templates are made without a parent and registered through MapPrefab. The single object
        /// from MessageBoxPrefab is handed to every part that needs a message box, so they all hold
        /// a reference to that same object.
        /// </summary>
        static void MainMap()
        {
            EnsurePersistent();
            // Every on-screen object of the map hangs under this transform. The panel templates
            // below are parentless and are kept as registered resources instead.
            var anchor = UiRoot().transform;
            var map = Obj<FE_MainMap>("FE_MainMap", anchor);
            var go = map.gameObject;
            map.fadeObj = MenuFade(anchor);
            map.BillBoardButton = Obj("BillboardButton", anchor);
            map.menuButtonAnimation = Obj<Animation>("MenuButton", anchor);
            Clips(map.menuButtonAnimation, "mainmap_TopLeftBtn_appear", "mainmap_TopLeftBtn_disappear");
            // levelAnimationComponent is read here, not assigned, so FE_MainMap must already hold
            // it when Obj returns; otherwise this line throws a NullReferenceException.
            map.levelAnimationComponent.colliderAboveAll = Obj("ColliderAboveAll", anchor);
            map.unlockPanel = UnlockPanel("UnlockPanel", anchor);
            map.panelMap = MapPanel(anchor, map);
            // btnUpgrade has to be stored before the next lines, which add the notice component to
            // it and hang the Notice object under it.
            map.btnUpgrade = MapMenuButton("UpgradeButton", anchor, go, "OnClickUpgrade", FE_MainMap.InputFilterType.ResultUpgradeButton);
            // The notice on the upgrade button when a level opens an ability or the items.
            var notice = map.btnUpgrade.AddComponent<CheckUpgradeGanTan>();
            // The notice and the upgrade page's itemTypes refer to this one array. They always see
            // the same abilities in the same order, and a change to an element shows in both.
            notice.itemTypes = MapUpgradeAbilities;
            notice.GanTanHao = Obj("Notice", map.btnUpgrade.transform);
            map.btnObjective = MapMenuButton("ObjectiveButton", anchor, go, "OnClickObjective", FE_MainMap.InputFilterType.ObjectiveMenuButton);
            Button(Obj("WikiButton", anchor), go, "OnClickWikiBaike");
            Button(Obj("GameOptionButton", anchor), go, "OnClickGameOption");
            // The two VIP buttons are kept in separate fields but call the same handler,
            // OnClickVipButton.
            map.btnVip = Obj("VipButton", anchor);
            Obj<UISlicedSprite>("Background", map.btnVip.transform);
            Button(map.btnVip, go, "OnClickVipButton");
            map.btnVipNewYear = Obj("VipNewYearButton", anchor);
            Button(map.btnVipNewYear, go, "OnClickVipButton");
            Button(Obj("ShopButton", anchor), go, "OnClickShop");
            // Only the BgNotice child's object is stored; ObjectiveNotice serves only as its
            // parent.
            map.objBgNotice = Obj<Animation>("BgNotice", Obj("ObjectiveNotice", anchor).transform).gameObject;
            map.livesPlus = Obj("LivesPlus", anchor);
            Button(map.livesPlus, go, "OnClickGetMoreLives");

            // The HUD carries two scripts on one object: UpdateMoneyValueScript with the red and
            // green gem labels, and UpdateLifeValueScript with the lives label and the life
            // recover time label.
            var hud = Obj<UpdateMoneyValueScript>("Hud", anchor);
            hud.RedGem = Obj<UILabel>("RedGem", hud.transform);
            hud.GreenGem = Obj<UILabel>("GreenGem", hud.transform);
            var lives = hud.gameObject.AddComponent<UpdateLifeValueScript>();
            lives.LeftLives = Obj<UILabel>("Lives", hud.transform);
            lives.LifeRecoverTime = Obj<UILabel>("LifeRecoverTime", hud.transform);

            var surpass = Obj<SurpassInfoScript>("SurpassInfo", anchor);
            surpass.objShow = Obj("Show", surpass.transform);
            surpass.labelInfo = Obj<UILabel>("Info", surpass.objShow.transform);
            // The close button of SurpassInfo calls OnClickClose on SurpassInfoScript, not on the
            // map.
            Button(Obj("CloseButton", surpass.objShow.transform), surpass.gameObject, "OnClickClose");

            map.prefabPanelTalkBox = TalkBoxPrefab();
            // This result is passed as it is to the mail box's neighbours and panels below, so the
            // debris counter, billboard, rename dialog, consume, shop, VIP, more-lives and upgrade
            // panels all share this one object.
            var messageBox = MessageBoxPrefab();
            MailBox(anchor);
            DebrisCounter(anchor, messageBox);
            Billboard(anchor, map, messageBox);
            map.renameDialog = RenameDialog(anchor, messageBox);
            map.prefabPanelConsume = ConsumePrefab(messageBox);
            map.prefabPanelShop = ShopPrefab(messageBox);
            map.prefabPanelVip = VipPrefab(messageBox);
            // One template serves both as the plain message box and as the prompt to pay essence
            // for a level. The chained assignment sets prefabPanelPayEssenceUnlockLevel first,
            // then gives prefabMessageBox the same object.
            map.prefabMessageBox = map.prefabPanelPayEssenceUnlockLevel = CommonMessageBoxPrefab();
            map.prefabPanelUnlockLevel = UnlockLevelPrefab();
            map.prefabPanelGetMoreLives = GetMoreLivesPrefab(messageBox);
            // Panel_GetGoods is built with no parent and registered like the other templates. Its
            // close button calls the panel's own script.
            var goods = Obj<MainMap_GetGoods>("Panel_GetGoods");
            goods.labelContent = Obj<UILabel>("Content", goods.transform);
            Button(Obj("CloseButton", goods.transform), goods.gameObject, "OnClickClose");
            map.prefabGetGoods = MapPrefab(goods);
            map.prefabPanelUpgrade = UpgradePrefab(messageBox);
            map.prefabPanelObjective = ObjectivePrefab();
            map.prefabPanelWiki = WikiPrefab();
            // This call takes the anchor because it builds the login dialog there before making
            // its own parentless template.
            map.prefabPanelGameOption = GameOptionPrefab(anchor);
        }

        // The naming dialog, hidden until shown: the name's input and the button that confirms it.
        static GameObject RenameDialog(Transform parent, GameObject messageBox)
        {
            // MainUI holds the name input and the confirm button, while WaitingUI and Tutorial are
            // siblings of MainUI directly under the dialog. The confirm button calls OnClick on
            // RenamePlayer.
            var rename = Obj<RenamePlayer>("RenameDialog", parent);
            rename.MessageBoxObject = messageBox;
            rename.MainUI = Obj("MainUI", rename.transform);
            rename.nameInput = Obj<UIInput>("NameInput", rename.MainUI.transform);
            Button(Obj("ConfirmButton", rename.MainUI.transform), rename.gameObject, "OnClick");
            rename.WaitingUI = Obj("WaitingUI", rename.transform);
            rename.TutObject = Obj("Tutorial", rename.transform);
            // The dialog is switched off only after all its children are wired. The map keeps the
            // returned object in renameDialog.
            rename.gameObject.SetActive(false);
            return rename.gameObject;
        }

        static FadeInOut MenuFade(Transform parent)
        {
            // FadeInOut goes onto the object of the Fade sprite, so fadeObj and the sprite share
            // one object.
            return Obj<UISprite>("Fade", parent).gameObject.AddComponent<FadeInOut>();
        }

        // A scene's template that FE_MainMap instantiates: it leaves the scene as an asset.
        static GameObject MapPrefab(Component root)
        {
            // The template is registered under its root object's name, so that name is its key.
            // The same object is returned so that callers can also keep it in a prefab field.
            Engine.RegisterResource(root.name, root.gameObject);
            return root.gameObject;
        }

        // The map panel: the map that moves, with a place for each night's node and the node prefabs.
        static UIPanel MapPanel(Transform parent, FE_MainMap map)
        {
            var panel = Obj<UIPanel>("Panel_Map", parent);
            // MainMap_Map and PlayNGUI_Action sit on the panel object itself. The Map child
            // becomes both the map's transform and MainMap_Map's dragTarget, and every node and
            // place below hangs under it.
            var mapScript = panel.gameObject.AddComponent<MainMap_Map>();
            panel.gameObject.AddComponent<PlayNGUI_Action>();
            map.mapTransform = mapScript.dragTarget = Obj("Map", panel.transform).transform;
            // A node's place for each story night of the level data, area after area, each under a parent of its
            // own so that each node has its own path (Night2/StoryIcon(Clone)); before each area but the first, its
            // bridge (Bridge1...), the node that unlocks the area's first night.
            int night = 0;
            var levels = SharedDataBase.Instance.levelData.levels;
            for (int level = 0; level < levels.Length; level++)
            {
                // The first area never gets a bridge, and an empty levels array yields neither
                // places nor bridges.
                if (level > 0)
                {
                    var bridge = MapNode(Obj<MainMap_SingleScene>("Bridge" + level, map.mapTransform), FE_MainMap.InputFilterType.Others);
                    bridge.isBridge = true;
                    // nightIndexGlobal is the zero-based index of this area's first night, because
                    // night has already counted the nights of every earlier area. For example,
                    // areas of 3 and 2 nights give Bridge1 the index 3, the fourth night.
                    bridge.nightIndexGlobal = night;
                    // A bridge sits 100 left and 30 below the night it opens. For night 3: x =
                    // -400 + 600 = 200 and y = -130 + 180 = 50, while Night4's place is at (300,
                    // 80).
                    bridge.transform.localPosition = new Vector3(-400f + 200f * night, -130f + 60f * night, 0f);
                    mapScript.bridgeList.Add(bridge);
                }
                // An area with no scenes adds no place but still gets a bridge. That bridge then
                // has the same nightIndexGlobal as the next area's bridge.
                foreach (var scene in levels[level].scenes)
                {
                    // Night names start at 1, so index 0 is Night1. The list holds the Place
                    // child, so a node put on it has the Night parent in its path.
                    mapScript.tStoryList.Add(Obj("Place", Obj("Night" + (night + 1), map.mapTransform).transform).transform);
                    // Each night is 200 right and 60 up from the one before, starting at (-300,
                    // -100). Index 0 is at (-300, -100), index 1 at (-100, -40) and index 2 at
                    // (100, 20).
                    mapScript.tStoryList[night].localPosition = new Vector3(-300f + 200f * night, -100f + 60f * night, 0f);
                    night++;
                }
            }
            for (int i = 0; i < SharedDataBase.Instance.levelData.arenaLevels.Length; i++)
            {
                mapScript.tSurvivalList.Add(Obj("Place", Obj("Arena" + (i + 1), map.mapTransform).transform).transform);
                // The arenas form one column at x 300, starting at y -200 and each 100 lower:
                // Arena2 (index 1) is at (300, -300).
                mapScript.tSurvivalList[i].localPosition = new Vector3(300f, -200f - 100f * i, 0f);
            }
            // Story and survival icons both get the Top1 panel and are registered as parentless
            // templates. Story icons carry the TapLevel tutorial input; survival icons and bridges
            // carry Others.
            mapScript.prefabStoryIcon = MapPrefab(Top1Panel(MapNode(Obj<MainMap_SingleScene>("StoryIcon"), FE_MainMap.InputFilterType.TapLevel)));
            mapScript.prefabSurvivalIcon = MapPrefab(Top1Panel(MapNode(Obj<MainMap_SingleScene>("SurvivalIcon"), FE_MainMap.InputFilterType.Others)));
            return panel;
        }

        // A night's node (not a bridge) holds the panel with the name of the night's best player.
        static MainMap_SingleScene Top1Panel(MainMap_SingleScene node)
        {
            // Base is set before Name because the Name label hangs under Base's transform.
            node.Top1Info.Base = Obj<UIPanel>("Top1", node.transform);
            node.Top1Info.Name = Obj<UILabel>("Name", node.Top1Info.Base.transform);
            return node;
        }

        // A node of the map: its number, icon, the stars of the smiles won, the key of a node that can be bought and the button that chooses it.
        static MainMap_SingleScene MapNode(MainMap_SingleScene node, FE_MainMap.InputFilterType inputType)
        {
            node.labelName = Obj<UILabel>("Name", node.transform);
            node.levelIcon = Obj<UISprite>("Icon", node.transform);
            node.unlockIcon = Obj<UISprite>("Key", node.transform);
            node.stars = Obj<MainMap_PopupStar>("Stars", node.transform);
            // The star and shadow arrays are sized 3 here. Index i holds Star(i+1), and the Shadow
            // under that star.
            node.stars.spriteStars = new UISprite[3];
            node.stars.spriteShadows = new UISprite[3];
            for (int i = 0; i < 3; i++)
            {
                node.stars.spriteStars[i] = Obj<UISprite>("Star" + (i + 1), node.stars.transform);
                // Each star gets an Animation of its own with the pass_ani clip, so each star's
                // clip plays on that star alone.
                Clips(node.stars.spriteStars[i].gameObject.AddComponent<Animation>(), "pass_ani");
                node.stars.spriteShadows[i] = Obj<UISprite>("Shadow", node.stars.spriteStars[i].transform);
            }
            // The node handles its own click with OnClickSceneButton. The tutorial input type is
            // set on what Button returns, so each kind of node carries the type its caller passed.
            Button(node.gameObject, node.gameObject, "OnClickSceneButton").tutorialInputType = inputType;
            return node;
        }

        // A menu button that greys out while locked: its collider (the input a tutorial may wait for) and its two language versions.
        static GameObject MapMenuButton(string name, Transform parent, GameObject target, string function, FE_MainMap.InputFilterType inputType)
        {
            var button = Obj(name, parent);
            // The click goes to the given handler on target, and the given tutorial input type is
            // set on what Button returns.
            Button(button, target, function).tutorialInputType = inputType;
            var localization = Obj<IGameObjectLocalization>("Localization", button.transform);
            // The loop gives the Localization object one Result_WidgetList per language, each with
            // one Sprite. "Chinese" fills objectChinese, and the other language fills
            // objectEnglish.
            foreach (string language in new[] { "Chinese", "English" })
            {
                var widgets = Obj<Result_WidgetList>(language, localization.transform);
                widgets.sprite1 = Obj<UISprite>("Sprite", widgets.transform);
                if (language == "Chinese") localization.objectChinese = widgets;
                else localization.objectEnglish = widgets;
            }
            return button;
        }

        static GameObject TalkBoxPrefab()
        {
            var talkBox = Obj<MainMap_TalkBox>("Panel_TalkBox");
            var box = talkBox.transform;
            talkBox.objBox = Obj("Box", box);
            talkBox.labelTalk = Obj<UILabel>("Talk", talkBox.objBox.transform);
            // objCharacters lists Bat at index 0 and Fang at index 1.
            talkBox.objCharacters = new[] { Obj("Bat", box), Obj("Fang", box) };
            talkBox.objBoxFinger = Obj("BoxFinger", box);
            talkBox.objFinger = Obj("Finger", box);
            talkBox.highLight = Obj<TalkBox_HighLight>("HighLight", box);
            talkBox.highLight.scaleObj = Obj("Scale", talkBox.highLight.transform);
            // The highlight's sprite sits under Scale, so it moves and scales with that transform.
            talkBox.highLight.spriteHighLight = Obj<UISprite>("Sprite", talkBox.highLight.scaleObj.transform);
            // The talk box's own button calls OnClickTalkBox on MainMap_TalkBox and carries the
            // TutorialScreenButton input.
            Button(Obj("TalkBoxButton", box), talkBox.gameObject, "OnClickTalkBox").tutorialInputType = FE_MainMap.InputFilterType.TutorialScreenButton;
            return MapPrefab(talkBox);
        }

        // The preparation before a night: item slots, the item store (its back closes it), the slot unlock and the hunt,
        // back, shop and upgrade buttons.
        static GameObject ConsumePrefab(GameObject messageBox)
        {
            var consume = Obj<Panel_Consume>("Panel_Consume");
            var panel = consume.gameObject;
            consume.MessageBoxObject = messageBox;
            // The hunt, back, shop and upgrade buttons all call handlers on Panel_Consume itself.
            Button(Obj("HuntButton", consume.transform), panel, "OnClickConsumeHunt");
            Button(Obj("BackButton", consume.transform), panel, "OnClickConsumeBack");
            Button(Obj("ShopButton", consume.transform), panel, "OnClickConsumeRealMoney");
            Button(Obj("UpgradeButton", consume.transform), panel, "OnClickConsumeUpgrade");
            FriendsBoard(consume.transform);

            consume.itemsBarScript = Obj<ItemsBarInPrepareScript>("ItemsBar", consume.transform);
            // Slots run from 1 to 3. A slot's tap calls OnClickSlotN on the items bar and its
            // close calls OnClickCloseSlotN, and only slot 1 carries the BoostButton_Slot tutorial
            // input.
            for (int i = 1; i <= 3; i++)
            {
                var slot = Obj("Slot" + i, consume.itemsBarScript.transform);
                Button(slot, consume.itemsBarScript.gameObject, "OnClickSlot" + i).tutorialInputType = i == 1 ? FE_MainMap.InputFilterType.BoostButton_Slot : FE_MainMap.InputFilterType.Others;
                var close = Obj("Close", slot.transform);
                Button(close, consume.itemsBarScript.gameObject, "OnClickCloseSlot" + i);
                // Entries are appended, so the list matches slots 1 to 3 in order only if
                // ItemsProperties starts empty.
                consume.itemsBarScript.ItemsProperties.Add(new ItemsBarInPrepareScript.ItemProperty
                {
                    Target = slot, CloseButton = close, Frame = Obj<UISprite>("Frame", slot.transform), Icon = Obj<UISprite>("Icon", slot.transform),
                    LockUIIcon = Obj("Lock", slot.transform), Number = Obj<UILabel>("Number", slot.transform),
                });
            }

            consume.itemStore = Obj<UI_Prepare_ItemStore>("ItemStore", consume.transform);
            // The store shares the MapStoreItems array, so both list the same items in the same
            // order.
            consume.itemStore.itemTypes = MapStoreItems;
            consume.itemStore.basicHeight = 100f;
            Button(Obj("BackButton", consume.itemStore.transform), consume.itemStore.gameObject, "OnClickBackToLeaderBoard");
            var item = Obj<UI_Prepare_ItemStore_Item>("Item", consume.itemStore.transform);
            // The Item under the store is its unit template, and it stays a child of the store
            // inside the consume template.
            consume.itemStore.unitPrefeb = item.gameObject;
            item.nameLabel = Obj<UILabel>("Name", item.transform);
            item.descriptionLabel = Obj<UILabel>("Description", item.transform);
            item.itemIcon = Obj<UISprite>("Icon", item.transform);
            item.labelItemNum = Obj<UILabel>("Number", item.transform);
            item.labelLock = Obj<UILabel>("Lock", item.transform);
            item.objBuySong = Obj("BuySong", item.transform);
            // The three buy buttons call OnBuy, OnBuyLifeEssence and OnBuyRealMoney on the item.
            item.RedGemBuyButton = ItemBuyButton("RedGemBuy", item, "OnBuy");
            item.GreenGemBuyButton = ItemBuyButton("GreenGemBuy", item, "OnBuyLifeEssence");
            item.RealMoneyBuyButton = ItemBuyButton("RealMoneyBuy", item, "OnBuyRealMoney");
            Button(item.itemIcon.gameObject, item.gameObject, "OnClickUnit");
            // buttonCollision gathers the icon and the inner Button child of each buy button.
            // These are found by the name ItemBuyButton gives them, so if that child is renamed,
            // Find returns null and this line throws.
            item.buttonCollision = new[] { item.itemIcon.gameObject, item.RedGemBuyButton.transform.Find("Button").gameObject,
                item.GreenGemBuyButton.transform.Find("Button").gameObject, item.RealMoneyBuyButton.transform.Find("Button").gameObject };

            var equip = consume.equipItemUI = Obj<Preparation_EquipItemUI>("EquipItemUI", consume.transform);
            var equipAnimation = equip.gameObject.AddComponent<Animation>();
            // The two clips are empty and only named. AddClip files each under its own name, so
            // the Animation can play them by those names.
            equip.clipIn = new AnimationClip { name = "EquipItemIn" };
            equip.clipOut = new AnimationClip { name = "EquipItemOut" };
            equipAnimation.AddClip(equip.clipIn, equip.clipIn.name);
            equipAnimation.AddClip(equip.clipOut, equip.clipOut.name);
            // The picker stays where its last move put it (in, after a slot's tap; out, after its back).
            equip.clipIn.wrapMode = equip.clipOut.wrapMode = WrapMode.ClampForever;
            equip.labelDescription = Obj<UILabel>("Description", equip.transform);
            equip.emptyitemSelect1 = Obj<UISprite>("EmptyItem1", equip.transform);
            equip.emptyitemSelect2 = Obj<UISprite>("EmptyItem2", equip.transform);
            equip.emptyitemSelect3 = Obj<UISprite>("EmptyItem3", equip.transform);

            // The slot unlock prompt gets the popup_normal_movein clip. Its Coin and Essence parts
            // each hold a Label, and its Yes and No buttons call its own script.
            var lanLock = consume.itemLanLock = Obj<UI_FangItemLanLock>("ItemLanLock", consume.transform);
            Clips(lanLock.gameObject.AddComponent<Animation>(), "popup_normal_movein");
            lanLock.labelItemLanDescript = Obj<UILabel>("Description", lanLock.transform);
            lanLock.objItemLanCoin = Obj("Coin", lanLock.transform);
            lanLock.labelItemLanCoin = Obj<UILabel>("Label", lanLock.objItemLanCoin.transform);
            lanLock.objItemLanEssence = Obj("Essence", lanLock.transform);
            lanLock.labelItemLanEssence = Obj<UILabel>("Label", lanLock.objItemLanEssence.transform);
            Button(Obj("YesButton", lanLock.transform), lanLock.gameObject, "OnYesBuy");
            Button(Obj("NoButton", lanLock.transform), lanLock.gameObject, "OnNoBuy");
            // It is switched off inside the template, so every copy of the consume panel starts
            // with the prompt hidden.
            lanLock.gameObject.SetActive(false);
            return MapPrefab(consume);
        }

        // A buy button of the item store: its price label and its "Button" with a background.
        static GameObject ItemBuyButton(string name, UI_Prepare_ItemStore_Item item, string function)
        {
            // The outer object is what gets returned. Only its inner Button child receives the
            // click handler and the BoostButton tutorial input, and the price label is not stored
            // here.
            var buy = Obj(name, item.transform);
            Obj<UILabel>("LabelPrice", buy.transform);
            var button = Obj("Button", buy.transform);
            Button(button, item.gameObject, function).tutorialInputType = FE_MainMap.InputFilterType.BoostButton;
            Obj<UISprite>("Background", button.transform);
            return buy;
        }

        // The gem shop: a button for each pack of the purchase table.
        static GameObject ShopPrefab(GameObject messageBox)
        {
            var shop = Obj<MainMap_Shop>("Panel_Shop");
            shop.MessageBoxObject = messageBox;
            shop.labelRedGem = Obj<UILabel>("RedGem", shop.transform);
            shop.labelGreenGem = Obj<UILabel>("GreenGem", shop.transform);
            Button(Obj("CloseButton", shop.transform), shop.gameObject, "OnClickClose");
            // Eight packs are built, a fixed number. index runs from 0 to 7 while the names run
            // from GemPack1 to GemPack8, and each pack handles its own click and reaches the shop
            // through ShopStore.
            for (int i = 0; i < 8; i++)
            {
                var pack = Obj<Store_Button>("GemPack" + (i + 1), shop.transform);
                pack.ShopStore = shop;
                pack.index = i;
                // btnCollider is taken from the object Button returns.
                pack.btnCollider = Button(pack.gameObject, pack.gameObject, "OnClickButton").GetComponent<Collider>();
                pack.btnSprite = Obj<UISprite>("Background", pack.transform);
                pack.labelCost = Obj<UILabel>("Cost", pack.transform);
                pack.labelGet = Obj<UILabel>("Get", pack.transform);
            }
            return MapPrefab(shop);
        }

        static GameObject VipPrefab(GameObject messageBox)
        {
            var vip = Obj<Panel_BuyVipPack>("Panel_Vip");
            // The VIP panel shares the message box, and its buy and close buttons call its own
            // script.
            vip.MessageBoxObject = messageBox;
            vip.labelPrice = Obj<UILabel>("Price", vip.transform);
            vip.btnBuy = Obj("BuyButton", vip.transform);
            Button(vip.btnBuy, vip.gameObject, "OnClickBuy");
            vip.objVipTutorial = Obj("VipTutorial", vip.transform);
            Button(Obj("CloseButton", vip.transform), vip.gameObject, "OnClickClose");
            return MapPrefab(vip);
        }

        static GameObject CommonMessageBoxPrefab()
        {
            // Only the No button's object is stored. The Yes button is reached only through its
            // label, and both buttons call handlers on the box's own script.
            var box = Obj<Panel_CommonMessageBox>("Panel_CommonMessageBox");
            box.labelTitle = Obj<UILabel>("Title", box.transform);
            box.labelContent = Obj<UILabel>("Content", box.transform);
            var yes = Obj("YesButton", box.transform);
            Button(yes, box.gameObject, "OnClickYes");
            box.labelYes = Obj<UILabel>("Label", yes.transform);
            box.btnNo = Obj("NoButton", box.transform);
            Button(box.btnNo, box.gameObject, "OnClickNo");
            box.labelNo = Obj<UILabel>("Label", box.btnNo.transform);
            return MapPrefab(box);
        }

        static GameObject GetMoreLivesPrefab(GameObject messageBox)
        {
            var lives = Obj<MainMap_GetMoreLives>("Panel_GetMoreLives");
            // The more-lives panel shares the message box, and its buy and close buttons call its
            // own script.
            lives.MessageBoxObject = messageBox;
            lives.Titlelabel = Obj<UILabel>("Title", lives.transform);
            lives.PriceLabel = Obj<UILabel>("Price", lives.transform);
            Button(Obj("BuyButton", lives.transform), lives.gameObject, "OnClickBuy");
            Button(Obj("CloseButton", lives.transform), lives.gameObject, "OnClickClose");
            return MapPrefab(lives);
        }

        static GameObject UnlockLevelPrefab()
        {
            // A level can be opened by smiles or by essence, and each way has a handler of its own
            // on MainMap_UnlockLevel.
            var unlock = Obj<MainMap_UnlockLevel>("Panel_UnlockLevel");
            unlock.labelSmile = Obj<UILabel>("Smile", unlock.transform);
            unlock.labelPrice = Obj<UILabel>("Price", unlock.transform);
            Button(Obj("SmileButton", unlock.transform), unlock.gameObject, "OnClickUnlockBySmile");
            Button(Obj("EssenceButton", unlock.transform), unlock.gameObject, "OnClickUnlockByEssence");
            Button(Obj("CloseButton", unlock.transform), unlock.gameObject, "OnClickClose");
            return MapPrefab(unlock);
        }

        // The abilities page: a card for each ability, made from the first, with its two gem buy buttons.
        static GameObject UpgradePrefab(GameObject messageBox)
        {
            var upgrade = Obj<MainMap_Upgrade>("Panel_Upgrade");
            upgrade.MessageBoxObject = messageBox;
            upgrade.labelDescription = Obj<UILabel>("Description", upgrade.transform);
            upgrade.spriteSelect = Obj<UISlicedSprite>("Select", upgrade.transform);
            upgrade.vfxUpgrade = Obj<FxInstanceLoader>("VfxUpgrade", upgrade.transform);
            upgrade.btnBack = Obj("BackButton", upgrade.transform);
            Button(upgrade.btnBack, upgrade.gameObject, "OnClickBack");
            FreeGems(upgrade);
            // The page shares the MapUpgradeAbilities array with the upgrade notice. The Ability
            // under DragPlane is the card template, and its sceneManager points back to the
            // upgrade panel.
            var page = Obj<UpdatePageLogic_Upgrade>("Page", upgrade.transform);
            upgrade.pageUpgrade = page;
            page.itemTypes = MapUpgradeAbilities;
            page.dragPlane = Obj("DragPlane", page.transform).transform;
            var unit = Obj<UI_FangAbility>("Ability", page.dragPlane);
            page.unitPrefeb = unit.gameObject;
            unit.sceneManager = upgrade;
            unit.itemIcon = Obj<UISprite>("Icon", unit.transform);
            unit.nameLabel = Obj<UILabel>("Name", unit.transform);
            unit.labelLock = Obj<UILabel>("Lock", unit.transform);
            unit.labelUpgradeDescription = Obj<UILabel>("Description", unit.transform);
            unit.labelUpgradeDescription2 = Obj<UILabel>("Description2", unit.transform);
            unit.spriteArrow = Obj<UISprite>("Arrow", unit.transform);
            unit.maxUpgradeObj = Obj("Max", unit.transform);
            var bar = unit.levelBar1 = Obj<Upgrade_LevelbarType1>("LevelBar", unit.transform);
            bar.arrowSprite = Obj<UISprite>("Arrow", bar.transform);
            bar.centerLabel = Obj<UILabel>("Center", bar.transform);
            bar.curLevelLabel = Obj<UILabel>("Level", bar.transform);
            bar.nextLevelLabel = Obj<UILabel>("NextLevel", bar.transform);
            // The gem buttons use the same handler names as the item store: OnBuy for red gems and
            // OnBuyLifeEssence for green.
            unit.RedGemBuyButton = AbilityBuyButton("RedGemBuy", unit, "OnBuy");
            unit.GreenGemBuyButton = AbilityBuyButton("GreenGemBuy", unit, "OnBuyLifeEssence");
            return MapPrefab(upgrade);
        }

        static UI_FangAbility.GemBuyButtonStruct AbilityBuyButton(string name, UI_FangAbility unit, string function)
        {
            var buy = new UI_FangAbility.GemBuyButtonStruct { Button = Obj(name, unit.transform) };
            // The component Button returns is kept as MessageScript. Every ability buy button
            // carries the UpgradeUiBuy tutorial input.
            buy.MessageScript = Button(buy.Button, unit.gameObject, function);
            buy.TutorialType = FE_MainMap.InputFilterType.UpgradeUiBuy;
            // The collider is read after Button has run on the same object, and GetComponent gives
            // null if that object has no BoxCollider.
            buy.ButtonCollider = buy.Button.GetComponent<BoxCollider>();
            buy.MainColorObject = Obj<UISprite>("Sprite", buy.Button.transform);
            buy.Background = Obj("Background", buy.Button.transform);
            buy.Value = Obj<UILabel>("Value", buy.Button.transform);
            return buy;
        }

        // The missions board: a row for each of the three open missions, with its skip and reward buttons.
        static GameObject ObjectivePrefab()
        {
            var objective = Obj<MainMap_Objective>("Panel_Objective");
            Clips(objective.gameObject.AddComponent<Animation>(), "objective_movein");
            objective.VfxGetReward = Obj<FxInstanceLoader>("VfxGetReward", objective.transform);
            objective.TransCoinPos = Obj("CoinPosition", objective.transform).transform;
            // The reward animation is built without a parent and registered as a template of its
            // own, apart from the board.
            objective.RewardAnimation = MapPrefab(Obj<coinFlowUI>("RewardAnimation"));
            Button(Obj("BackButton", objective.transform), objective.gameObject, "OnClickBack");
            var items = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Rows run from Task1 to Task3. Row i's clips are obj(i+1)_in and obj(i+1)_out,
                // and its buttons call OnClickObjRewardN and OnClickObjPaySkipN, where N = i + 1.
                var item = items[i] = Obj("Task" + (i + 1), objective.transform);
                Clips(item.AddComponent<Animation>(), "obj" + (i + 1) + "_in", "obj" + (i + 1) + "_out");
                // TaskItemDetailedUI must already be an array of at least three entries, or this
                // line throws. Each row gets a new TaskDisplayInfo.
                var row = objective.TaskItemDetailedUI[i] = new Assets.Scripts.Frontend_Logic.MainMap.TaskDisplayInfo();
                row.desc = Obj<UILabel>("Description", item.transform);
                row.cleanBtn = Obj("Reward", item.transform);
                // Only the first row's reward button carries ObjectiveGetReward1; the other rows
                // carry Others.
                Button(row.cleanBtn, objective.gameObject, "OnClickObjReward" + (i + 1)).tutorialInputType = i == 0 ? FE_MainMap.InputFilterType.ObjectiveGetReward1 : FE_MainMap.InputFilterType.Others;
                row.paySkipBtn = Obj("PaySkip", item.transform);
                Button(row.paySkipBtn, objective.gameObject, "OnClickObjPaySkip" + (i + 1));
                row.progress = Obj<UISlider>("Progress", item.transform);
                row.progressText = Obj<UILabel>("ProgressText", item.transform);
                row.greenGem = Obj<UISprite>("GreenGem", item.transform);
                row.redGem = Obj<UISprite>("RedGem", item.transform);
                row.rewardNum = Obj<UILabel>("RewardNumber", item.transform);
                row.statusDone = Obj<UISprite>("Done", item.transform);
                row.icon = Obj<UISprite>("Icon", Obj("IconFrame", item.transform).transform);
            }
            // After the loop, the three row objects are also stored one by one.
            objective.TaskItem1 = items[0];
            objective.TaskItem2 = items[1];
            objective.TaskItem3 = items[2];
            return MapPrefab(objective);
        }

        static GameObject WikiPrefab()
        {
            // Next, Prev and Close all call handlers on MainMap_Wiki itself.
            var wiki = Obj<MainMap_Wiki>("Panel_Wiki");
            wiki.labelTitle = Obj<UILabel>("Title", wiki.transform);
            wiki.labelDescription = Obj<UILabel>("Description", wiki.transform);
            wiki.spriteImage = Obj<UISprite>("Image", wiki.transform);
            Button(Obj("NextButton", wiki.transform), wiki.gameObject, "OnClickNext");
            Button(Obj("PrevButton", wiki.transform), wiki.gameObject, "OnClickPrev");
            Button(Obj("CloseButton", wiki.transform), wiki.gameObject, "OnClickClose");
            return MapPrefab(wiki);
        }

        // The game options: each toggle shows one of its two buttons, and that one switches to the other state
        // (sound, music, the VIP costume, the language, the social sign-in and the daily notification).
        static GameObject GameOptionPrefab(Transform anchor)
        {
            // The login dialog goes under the anchor before the options template is built, and the
            // options panel itself stays parentless.
            LoginDialog(anchor);
            var option = Obj<GameOptionBehvr>("Panel_GameOption");
            var panel = option.gameObject;
            // Each field is named for the state it shows and calls the handler of the other state;
            // for example, SoundOn calls SoundOff.
            option.soundOn = Button(Obj("SoundOn", option.transform), panel, "SoundOff").gameObject;
            option.soundOff = Button(Obj("SoundOff", option.transform), panel, "SoundOn").gameObject;
            option.musicOn = Button(Obj("MusicOn", option.transform), panel, "MusicOff").gameObject;
            option.musicOff = Button(Obj("MusicOff", option.transform), panel, "MusicOn").gameObject;
            option.modelOn = Button(Obj("ModelOn", option.transform), panel, "ModelOff").gameObject;
            option.modelOff = Button(Obj("ModelOff", option.transform), panel, "ModelOn").gameObject;
            // The language pair follows the same rule: Englishlan calls changToChinese, and
            // Chineselan calls ChangeToEnglish.
            option.Englishlan = Button(Obj("Englishlan", option.transform), panel, "changToChinese").gameObject;
            option.Chineselan = Button(Obj("Chineselan", option.transform), panel, "ChangeToEnglish").gameObject;
            option.FacebookLogOff = Button(Obj("FacebookLogOff", option.transform), panel, "FaceBookLogIn").gameObject;
            option.FacebookLogOn = Button(Obj("FacebookLogOn", option.transform), panel, "FaceBookLogOff").gameObject;
            Caption(option.FacebookLogOn.transform, "LOC_LOGOUT_MESSAGE_BUTTON_TEXT");
            var notification = Obj<NotificationUIScript>("Notification", option.transform);
            // The notification pair calls NotificationUIScript rather than the options panel:
            // EnableUI calls OnClickDisable, and DisableUI calls OnClickEnable.
            notification.EnableUI = Button(Obj("NotificationOn", notification.transform), notification.gameObject, "OnClickDisable").gameObject;
            notification.DisableUI = Button(Obj("NotificationOff", notification.transform), notification.gameObject, "OnClickEnable").gameObject;
            Caption(notification.transform, "LOC_NOTIFOCATION_RECALL_TITLE");
            Button(Obj("CloseButton", option.transform), panel, "ClickGameOptionClose");
            return MapPrefab(option);
        }
    }
}
