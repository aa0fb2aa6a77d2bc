/*
 * Builds the object trees of the stage scene and the skin-select scene in code. Stage and Skin
 * each create a root, keep it inactive while they add components and wire serialized fields
 * through Set, and activate it last. Because a component added under an inactive object gets no
 * Awake until that object becomes active, every component starts with its fields already assigned.
 * Popup and Offer follow the same rule one level down, and the Button helper gives each button a
 * text label.
 */
using System;
using LansaNo.App.Presenter;
using LansaNo.App.Scene;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The stage scene's Stage object: its camera, event system and cutter, and its canvas with the
    /// HUD and the screens, each a popup object named as its class with a Root under it.
    /// </summary>
    public static class Screens
    {
        static Button Button(string name, Transform parent, string label)
        {
            // The Image gives the button something to draw and to receive clicks; the label is a
            // child Text.
            var button = Build.Ui(name, parent, typeof(Image), typeof(Button));
            Build.Ui("Label", button.transform, typeof(Text)).GetComponent<Text>().text = label;
            return button.GetComponent<Button>();
        }

        /// <summary>A popup: the object named as its class, with a hidden Root that fades.</summary>
        static (T popup, Transform root) Popup<T>(Transform canvas) where T : UIBase
        {
            // The object is named after the class, so Popup<Top> gives an object named Top.
            var go = Build.Ui(typeof(T).Name, canvas);
            // It is made inactive before T is added, so T's Awake waits until the caller has set
            // its fields and activated it.
            go.SetActive(false);
            var popup = go.AddComponent<T>();
            var root = Build.Ui("Root", go.transform, typeof(CanvasGroup));
            // Root starts hidden and nothing here activates it.
            root.SetActive(false);
            return (popup, root.transform);
        }

        /// <summary>A reward offer: the avatar stand-in, page 1 with get and no-thanks, page 2 to tap on.</summary>
        static void Offer<T>(Transform canvas, Data data, string prefix) where T : UIBase
        {
            // The prefix keeps the button names apart between the two offers, for example
            // RewardGet against SpecialGet.
            var (popup, root) = Popup<T>(canvas);
            var src = Build.Go("SrcAvatar", root);
            // The avatar's mesh child gets one material named Silhouette.
            Build.Go("Mesh", src.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().materials = new[] { new Material((Shader)null) { name = "Silhouette" } };
            var page1 = Build.Ui("Page1", root);
            var page2 = Build.Ui("Page2", root);
            Build.Go("Confetti", page2.transform, typeof(ParticleSystem));
            popup.Set("_DataAvatar", data.Avatar).Set("_DataSystem", data.System).Set("_SrcAvatar", src.transform)
                .Set("_BtnGet", Button(prefix + "Get", page1.transform, "Get")).Set("_BtnNoThx", Button(prefix + "NoThanks", page1.transform, "No thanks"))
                .Set("_Page1", page1.transform).Set("_Page2", page2.transform);
            popup.gameObject.SetActive(true);
        }

        public static void Stage(Data data)
        {
            var stage = new GameObject("Stage");
            // The root stays inactive until the last line, so even popups activated earlier get no
            // Awake until then, when every field is wired.
            stage.SetActive(false);
            stage.AddComponent<Stage>().Set("_DataStage", data.Stage).Set("_DataSystem", data.System).Set("_DataAvatar", data.Avatar);
            // The camera sits 10 units back along z.
            Scenes.MainCamera(stage.transform).transform.position = new Vector3(0, 0, -10);
            Build.Go("EventSystem", stage.transform, typeof(EventSystem));
            Scenes.Cutter(stage.transform);
            var canvas = Build.Ui("Canvas", stage.transform, typeof(Canvas), typeof(CanvasGroup), typeof(CanvasScaler)).transform;
            // The scaler's reference resolution comes from Resolution.DefaultWidth and
            // DefaultHeight.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Resolution.DefaultWidth, Resolution.DefaultHeight);

            var hud = Build.Ui("Hud", canvas, typeof(CanvasGroup));
            hud.SetActive(false);
            var retry = Button("Retry", hud.transform, "Retry");
            // The retry button's Animator has only the Action trigger.
            retry.gameObject.AddComponent<Animator>().runtimeAnimatorController = Prefabs.Controller(new[] { "Action" }, new string[0], new string[0], new string[0]);
            var number = Build.Ui("StageNumber", hud.transform, typeof(CanvasGroup));
            Build.Ui("StageNo", number.transform, typeof(Text), typeof(StageNo));
            hud.AddComponent<Hud>().Set("_BtnRetry", retry).Set("_StageNumber", number.GetComponent<CanvasGroup>());
            hud.SetActive(true);

            // These three are added straight to the canvas, with no popup wrapper and no inactive
            // phase beyond the root's.
            Build.Ui("SkinUnlocker", canvas, typeof(Image), typeof(SkinUnlocker)).GetComponent<SkinUnlocker>().Set("_DataSystem", data.System);
            Build.Ui("Review", canvas, typeof(Review)).GetComponent<Review>().Set("_DataSystem", data.System);
            Build.Ui("SkinIcon", canvas, typeof(Image), typeof(SkinIcon));

            // The popups are added in this order, and later siblings draw over earlier ones, so
            // the offers and Exit lie above Top, Excellect and Result.
            var (top, topRoot) = Popup<Top>(canvas);
            top.Set("_BtnStart", Button("TopStart", topRoot, "Start")).Set("_BtnSkin", Button("TopSkin", topRoot, "Skins"));
            top.gameObject.SetActive(true);
            // Excellect gets no fields, only its object and Root.
            var (excellect, _) = Popup<Excellect>(canvas);
            excellect.gameObject.SetActive(true);
            var (result, resultRoot) = Popup<Result>(canvas);
            result.Set("_BtnStart", Button("ResultStart", resultRoot, "Next")).Set("_BtnSkin", Button("ResultSkin", resultRoot, "Skins"));
            result.gameObject.SetActive(true);
            Offer<Reward>(canvas, data, "Reward");
            Offer<RewardSpecial>(canvas, data, "Special");

            // Exit does not use Popup: its child is named ExitPanel, it gets the lowercase field
            // root, and the panel stays inactive after Exit is activated.
            var exit = Build.Ui("Exit", canvas);
            exit.SetActive(false);
            var panel = Build.Ui("ExitPanel", exit.transform);
            exit.AddComponent<Exit>().Set("root", panel).Set("_BtnYes", Button("ExitYes", panel.transform, "Yes")).Set("_BtnNo", Button("ExitNo", panel.transform, "No"));
            panel.SetActive(false);
            exit.SetActive(true);
            // The interstitial object sits under the stage root, outside the canvas.
            Build.Go("AdInterstitial", stage.transform, typeof(AdInterstitial)).GetComponent<AdInterstitial>().Set("_DataSystem", data.System);
            // Every Awake runs from here, with all fields set.
            stage.SetActive(true);
        }

        /// <summary>A skin card: its states, its mesh stand-ins and its button.</summary>
        static GameObject SkinItemPrefab() => Engine.Asset("SkinItem", item =>
        {
            // Each card is 180 by 180.
            item.AddComponent<RectTransform>().sizeDelta = new Vector2(180, 180);
            // Part adds an empty UI child to the card and returns its transform.
            Transform Part(string name) => Build.Ui(name, item.transform).transform;
            var cage = Part("SpecialCage");
            // The cage bars get one material.
            Build.Go("Bars", cage, typeof(MeshRenderer)).GetComponent<MeshRenderer>().materials = new[] { new Material((Shader)null) };
            var button = Build.Ui("SkinButton", item.transform, typeof(Image), typeof(Button));
            item.AddComponent<SkinItem>().Set("_Unlock", Part("Unlock")).Set("_Special", Part("Special")).Set("_UnlockMesh", Part("UnlockMesh"))
                .Set("_SpecialMesh", Part("SpecialMesh")).Set("_SpecialCage", cage).Set("_Active", Part("Active"))
                .Set("_Lock", Build.Ui("Lock", item.transform, typeof(Image)).GetComponent<Image>()).Set("_Shader", Shader.Find("UI/Skin"))
                .Set("_SpriteUnlockSp", new Sprite { name = "UnlockSp" }).Set("_SpriteLockSp", new Sprite { name = "LockSp" });
        });

        /// <summary>Build "Skin": the skin select scene, loaded over the stage.</summary>
        public static void Skin(Data data)
        {
            var skin = new GameObject("Skin");
            skin.SetActive(false);
            var camera = Scenes.MainCamera(skin.transform);
            // With the tag changed, Camera.main does not return this camera.
            camera.tag = "Untagged";
            // A camera of higher depth draws after those of lower depth, so this scene draws over
            // cameras with a lower depth.
            camera.depth = 1;
            Build.Go("EventSystem", skin.transform, typeof(EventSystem));
            var canvas = Build.Ui("Canvas", skin.transform, typeof(Canvas), typeof(CanvasGroup), typeof(CanvasScaler)).transform;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Resolution.DefaultWidth, Resolution.DefaultHeight);
            var scroll = Build.Ui("Scroll", canvas);
            // The scroll object is inactive while ScrollRectEx is added and its content is set,
            // then reactivated.
            scroll.SetActive(false);
            var content = Build.Ui("Content", scroll.transform, typeof(HorizontalLayoutGroup));
            // Cards in the row are placed 20 apart.
            content.GetComponent<HorizontalLayoutGroup>().spacing = 20;
            // The first child of the row is a zero-sized Padding object.
            Build.Ui("Padding", content.transform).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            Build.Ui("Scrollbar", scroll.transform, typeof(Scrollbar));
            scroll.AddComponent<ScrollRectEx>().content = content.GetComponent<RectTransform>();
            scroll.SetActive(true);
            var icons = Build.Ui("PageIcons", canvas);
            // Each page icon has a Cursor image inside it.
            var pageIcon = Engine.Asset("PageIcon", icon => { icon.AddComponent<RectTransform>(); Build.Ui("Cursor", icon.transform, typeof(Image)); });
            // Pages are 600 by 800, and each page's PageItem receives the page icon prefab.
            var page = Engine.Asset("SkinPage", p => { p.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 800); p.AddComponent<PageItem>().Set("_PrefabPageIcon", pageIcon); });
            skin.AddComponent<Skin>().Set("_DataAvatar", data.Avatar).Set("_BtnBack", Button("SkinBack", canvas, "Back")).Set("_BtnVideo", Button("SkinVideo", canvas, "Video"))
                .Set("_Content", content.transform).Set("_PageIconRoot", icons.transform).Set("_PrefabItem", SkinItemPrefab())
                .Set("_PrefabPageButton", Engine.Asset("PageButton", b => b.AddComponent<RectTransform>())).Set("_PrefabSkinPage", page);
            skin.SetActive(true);
        }
    }
}
