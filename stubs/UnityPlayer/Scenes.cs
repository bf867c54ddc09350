// Stand-in for the game's saved scenes and Resources prefabs: each scene the game loads gets a
// UI Root (UIRoot, UIPanel) holding the scene's root view, whose serialized fields are blank
// placeholders; "App" also holds what the code needs there and never creates (UnityThread, AppView
// with its AudioSource, Purchaser, an object named MyTextureManager); Home and Play hold the
// settings controller, Play the chat, Login its remember check box, Sever its region button, Shop
// its item cells; inputs and check boxes are wired to an InputValueManager. A Resources prefab is a
// blank placeholder panel (the table creator's holds its TablesCreator, its slider wired).
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.home;
using com.melnezo.garvibex.unity.login;
using com.melnezo.garvibex.unity.play;
using com.melnezo.garvibex.unity.room;
using com.melnezo.garvibex.unity.sever;
using com.melnezo.garvibex.unity.shop;
using com.melnezo.garvibex.unity.table;
using com.melnezo.garvibex.unity.top;
using com.melnezo.garvibex.unity.widgets;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.widgets.list;
using UnityEngine;

namespace UnityPlayer
{
    public static class Scenes
    {
        /// <summary>The root view of each scene the game loads.</summary>
        public static readonly IReadOnlyDictionary<string, Type> RootViews = new Dictionary<string, Type>
        {
            ["App"] = typeof(AppView), ["Home"] = typeof(HomeView), ["Login"] = typeof(LoginView),
            ["Room"] = typeof(RoomView), ["Table"] = typeof(TableView), ["Play"] = typeof(PolyMatchView),
            ["Shop"] = typeof(ShopView), ["Top"] = typeof(TopView), ["Sever"] = typeof(SeverView),
        };

        /// <summary>StubEngine.BuildScene: Awake of what is built here runs after it returns.</summary>
        public static void Build(string sceneName)
        {
            Type viewType;
            if (!RootViews.TryGetValue(sceneName, out viewType))
            {
                Console.Error.WriteLine("[Player] no scene named " + sceneName);
                return;
            }
            var root = new GameObject("UI Root");
            var uiRoot = root.AddComponent<UIRoot>();
            root.AddComponent<UIPanel>();

            if (sceneName == "App")
                new GameObject("UnityThread").AddComponent<UnityThread>();

            var viewGo = new GameObject(viewType.Name);
            viewGo.transform.SetParent(root.transform, false);
            if (viewType == typeof(AppView)) viewGo.AddComponent<AudioSource>();
            var view = (MonoBehaviour)viewGo.AddComponent(viewType);
            viewType.GetField("Root").SetValue(view, uiRoot);
            StubEngine.FillSerializedFields(view);

            if (sceneName == "App")
            {
                // Children of AppView, which keeps itself across scene loads.
                Child(viewGo, "Purchaser").AddComponent<Purchaser>();
                Child(viewGo, "MyTextureManager").AddComponent<MyTextureManager>();
            }
            if (sceneName == "Home" || sceneName == "Play")
                Settings(root);
            foreach (var list in viewGo.GetComponentsInChildren<ScrollList>(true))
            {
                // A list's rows (the template first) sit in its wrap content, inside its scroll view's panel.
                list.ScrollView.gameObject.AddComponent<UIPanel>();
                list.WrapContent.transform.SetParent(list.ScrollView.transform, false);
                list.TemplateWidget.transform.SetParent(list.WrapContent.transform, false);
            }
            Lobby(view);
            if (view is LoginView login)
            {
                // The remember-password check box: the code reads only its value (InputValueManager).
                login._chbLoginRemember.AddComponent<UIToggle>();
            }
            if (view is PolyMatchView match)
            {
                // The magic item list's rows are MagicItemRowTemplate, each with two items.
                match.MagicItemScrollList.TemplateWidget.gameObject.AddComponent<MagicItemRowTemplate>();
                // Each seat's panel is set in the scene to its own seat.
                for (int i = 0; i < match.ItemPlayerViews.Length; i++) match.ItemPlayerViews[i].SeatActive = i;
                // A seat's name label sits in its name container, which the seat hides when it is left.
                match.SeatTemplate.NameLabel.transform.SetParent(match.SeatTemplate.NameLabelContainer.transform, false);
                // The chat: a TMP input whose submitted lines go into a TMP output.
                var chat = Child(root, "MyChatController").AddComponent<MyChatController>();
                StubEngine.FillSerializedFields(chat);
                chat.TMP_ChatOutput = Child(chat.gameObject, "TMP_ChatOutput").AddComponent<TMPro.TextMeshProUGUI>();
            }
        }

        /// <summary>What the lobby scenes hold besides their views' fields: a row template a view
        /// copies into its grid is a prefab, not a part of the scene. The Sever scene's list grid sits
        /// in the list body; its region button carries its group id (the one the code names, in
        /// LoginView's sample location) and calls ItemGroupClicked with it; a server row's change
        /// button calls the row's OnClicked. The Shop's cells carry the item ids and prices
        /// ShopView.BuildItem knows.</summary>
        private static void Lobby(MonoBehaviour view)
        {
            foreach (var name in new[] { "RoomTemplate", "TableTemplate", "SeverItemTemplate", "TopItemTemplate" })
                (view.GetType().GetField(name)?.GetValue(view) as GameObject)?.SetActive(false);
            if (view is SeverView sever)
            {
                sever.GridContain.transform.SetParent(sever.BodyListSever.transform, false);
                var region = sever.GroubItems[0];
                for (int i = 1; i < sever.GroubItems.Length; i++) UnityEngine.Object.Destroy(sever.GroubItems[i].gameObject);
                sever.GroubItems = new[] { region };
                region.GroupID = region.name = "ASIAPACIFIC";
                region.transform.SetParent(sever.BodyMap.transform, false);
                EventDelegate.Set(region.gameObject.AddComponent<UIEventTrigger>().onClick, () => sever.ItemGroupClicked(region.GroupID));
                var row = sever.SeverItemTemplate.GetComponent<SeverItemTemplate>();
                EventDelegate.Set(row.buttonChaneSever.GetComponent<UIEventTrigger>().onClick, row.OnClicked);
            }
            if (view is ShopView shop)
            {
                foreach (var (id, gold) in new[] { ("iap.usd.1", 40000L), ("iap.usd.2", 85000L), ("iap.usd.5", 240000L), ("iap.usd.10", 500000L) })
                {
                    var cell = Child(shop.GoldWidget, id).AddComponent<GoldItemTemplate>();
                    cell.ItemID = id;
                    cell.Gold = gold;
                    Child(cell.gameObject, "Gold").AddComponent<UILabel>().text = gold.ToString();
                }
                foreach (var (id, price) in new[] { ("10000", 10000L), ("10001", 50000L), ("10002", 50000L) })
                {
                    var cell = Child(shop.CharacterWidget, id).AddComponent<AvatarItemTemplate>();
                    cell.ItemID = id;
                    cell.PriceGold = price;
                    Child(cell.gameObject, "Price").AddComponent<UILabel>().text = price.ToString();
                }
            }
        }

        /// <summary>StubEngine.PlaceholderComponentAdded: as in the game's scenes and prefabs, every
        /// input's and check box's change goes to an InputValueManager, code-set values too, and a
        /// texture widget's loading spinner sits in a container of its own, which the widget hides
        /// with it once its image is in.</summary>
        public static void WireInput(Component c)
        {
            if (c is UIInput input) input.onChange.Add(new EventDelegate(c.gameObject.AddComponent<InputValueManager>().OnInputValueChanged));
            else if (c is UIToggle toggle) toggle.onChange.Add(new EventDelegate(c.gameObject.AddComponent<InputValueManager>().OnCheckBoxValueChanged));
            else if (c is TextureWidget texture && texture.SpriteWaiting != null)
                texture.SpriteWaiting.transform.SetParent(Child(c.gameObject, "Waiting").transform, false);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The settings button's panel starts hidden and holds the two toggles, each wired
        /// to its SettingController handler as the scene wires them.</summary>
        private static void Settings(GameObject root)
        {
            var settings = Child(root, "SettingController").AddComponent<SettingController>();
            StubEngine.FillSerializedFields(settings);
            settings.PanelShow.SetActive(false);
            settings.TogleMusic.transform.SetParent(settings.PanelShow.transform, false);
            settings.TogleSound.transform.SetParent(settings.PanelShow.transform, false);
            EventDelegate.Set(settings.TogleMusic.onChange, settings.OnButtonMusicClick);
            EventDelegate.Set(settings.TogleSound.onChange, settings.OnButtonMusicSounds);
        }

        /// <summary>StubEngine.ResourceLoader: a prefab is a blank placeholder panel (every prefab the
        /// game loads is a dialog, a dialog body or a panel); other assets are blank. The table
        /// creator's slider is wired in its prefab to TablesCreator.OnMoneySliderValueChanged.</summary>
        public static UnityEngine.Object LoadResource(string path, Type type)
        {
            var asset = StubEngine.DefaultResourceLoad(path, type);
            var prefab = asset as GameObject ?? (asset as Component)?.gameObject;
            if (prefab != null && prefab.GetComponents<UIPanel>().Length == 0) prefab.AddComponent<UIPanel>();
            if (prefab != null && path.Replace('\\', '/').EndsWith("/TableCreationWidget") && prefab.GetComponents<TablesCreator>().Length == 0)
            {
                // The table creator's slider reports each move to it.
                var creator = prefab.AddComponent<TablesCreator>();
                EventDelegate.Set(creator._sliderMoney.onChange, creator.OnMoneySliderValueChanged);
            }
            return asset;
        }
    }
}
