/*
 * Builds three scenes in code. Register hands each builder to EngineHost under its scene name, and
 * EngineHost.LoadScene runs it later. Each builder creates objects in the order their links need
 * and passes known references by field name to EngineHost.SetField. Wire then fills every
 * serialized reference that is still null with a generated child. Because Wire skips fields that
 * are already set, a SetField call before Wire decides the link, and a call after it overwrites
 * what Wire made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the game's scene files would: builds the objects of MainScene, WorldSelectorScene and
/// LoadingAnimationScene and registers them with the engine stand-in.
/// </summary>
public static class GameScenes
{
	/// <summary>
	/// Popups of MainScene, built in this order. BuildPopups adds each one by name to a dictionary,
	/// so a repeated name would throw ArgumentException. PopupStore has no case in PopupType and
	/// gets a plain PopupBaseController.
	/// </summary>
	public static readonly string[] MainScenePopups = {
		"PopupGetCoin", "PopupGetGem", "PopupCollectEgg", "PopupPasscode", "PopupMenu", "PopupWorldLocked",
		"PopupConfirmAdWatch", "PopupConflictingData", "PopupStore", "PopupBlockingOverlay", "PopupQuitGame",
		"PopupBuyCoins", "PopupChargeCoinsPerPlay", "PopupConfirmBuyHat", "PopupBuyLimitedOffer",
		"PopupCollectionContent", "PopupCollectionItem"
	};

	/// <summary>
	/// The world selector's subset. This scene passes no toy-coins controller, so BuildPopups
	/// leaves PopupCollectionContent's tcpnc unset.
	/// </summary>
	public static readonly string[] WorldSelectorPopups = {
		"PopupGetCoin", "PopupGetGem", "PopupWorldLocked", "PopupStore", "PopupBlockingOverlay", "PopupQuitGame",
		"PopupCollectionContent", "PopupCollectionItem"
	};

	/// <summary>
	/// Only these three popups get queueable set to true; every other popup gets false.
	/// </summary>
	static readonly HashSet<string> QueueablePopups = new HashSet<string> { "PopupGetCoin", "PopupGetGem", "PopupCollectEgg" };

	/// <summary>
	/// Registers the builders without running them; nothing exists until EngineHost.LoadScene is
	/// called with one of these names, as Program does with MainScene.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("MainScene", BuildMainScene);
		EngineHost.RegisterScene("WorldSelectorScene", BuildWorldSelectorScene);
		EngineHost.RegisterScene("LoadingAnimationScene", BuildLoadingAnimationScene);
	}

	static void BuildMainScene()
	{
		BuildCamera();
		Transform canvas = BuildCanvas();

		GameController gameController = new GameObject("GameController").AddComponent<GameController>();
		Wire(gameController);
		Wire(new GameObject("GameMimicController").AddComponent<GameMimicController>());
		new GameObject("PasscodeController").AddComponent<PasscodeController>();
		new GameObject("PasscodeManager").AddComponent<PasscodeManager>();
		// The managers the game keeps across scenes (the start, machine unlocks, reward queue, device reminders).
		MonoBehaviour[] keptManagers = { InitializationManager.Instance, MachineManager.Instance, RewardManager.Instance, LocalNotificationManager.Instance };

		GrabButtonBehaviour grabButton = Child(canvas, "GrabButton").AddComponent<GrabButtonBehaviour>();
		// This is set before Wire, so Wire sees gameController as non-null and only creates what
		// is missing, such as a grabButton child holding a Button.
		EngineHost.SetField(grabButton, "gameController", gameController);
		Wire(grabButton);

		Dictionary<NotificationButtonManager.NotifyButtons, NotifyController> badges = new Dictionary<NotificationButtonManager.NotifyButtons, NotifyController>();
		// One badge per NotifyButtons value, each with a Dot child. The menu and world buttons
		// below look up their badge by value, and a missing value would throw
		// KeyNotFoundException.
		foreach (NotificationButtonManager.NotifyButtons button in Enum.GetValues(typeof(NotificationButtonManager.NotifyButtons))) {
			NotifyController badge = Child(canvas, "Badge" + button).AddComponent<NotifyController>();
			badge.button = button;
			Child(badge.transform, "Dot");
			badges.Add(button, badge);
		}

		MenuButtonController menuButton = Child(canvas, "MenuButton").AddComponent<MenuButtonController>();
		EngineHost.SetField(menuButton, "notifyController", badges[NotificationButtonManager.NotifyButtons.SETTINGS]);
		WorldSelectorButtonController worldButton = Child(canvas, "WorldButton").AddComponent<WorldSelectorButtonController>();
		EngineHost.SetField(worldButton, "nc", badges[NotificationButtonManager.NotifyButtons.WORLD]);
		Wire(Child(canvas, "Indicators").AddComponent<NotifyIndicatorController>());

		GameObject toyCoins = Child(canvas, "ToyCoinsIndicator");
		Wire(toyCoins.AddComponent<TimerBehaviour>());
		ToyCoinsPrizeNotificationController tcpnc = toyCoins.AddComponent<ToyCoinsPrizeNotificationController>();
		Wire(tcpnc);
		// Find succeeds only if one of the two components wired above has a serialized field named
		// ToysWithPrizes, since Wire names each child after its field; otherwise this line throws.
		toyCoins.transform.Find("ToysWithPrizes").gameObject.SetActive(false);

		GameObject hat = new GameObject("Hat");
		hat.AddComponent<AudioSource>();
		HatClickedParticleEmiter hatClicked = hat.AddComponent<HatClickedParticleEmiter>();
		// AudioClip is not a Component, so Wire never fills _sfx, and it has to be loaded here.
		EngineHost.SetField(hatClicked, "_sfx", Resources.Load<AudioClip>("Sfx/HatClicked"));
		Wire(hatClicked);

		// Built last so the toy-coins controller from above can be handed to
		// PopupCollectionContent.
		Dictionary<string, GameObject> popups = BuildPopups(canvas, MainScenePopups, tcpnc);
		// Runs after BuildPopups has already wired this controller, so it replaces any gbb value
		// set there.
		EngineHost.SetField(popups["PopupChargeCoinsPerPlay"].GetComponent<PopupChargeCoinsPerPlayController>(), "gbb", grabButton);
	}

	static void BuildWorldSelectorScene()
	{
		BuildCamera();
		Transform canvas = BuildCanvas();
		Dictionary<string, GameObject> popups = BuildPopups(canvas, WorldSelectorPopups, null);

		WorldsContainerController islands = Child(canvas, "Islands").AddComponent<WorldsContainerController>();
		WorldBackgroundsController backgrounds = Child(canvas, "Backgrounds").AddComponent<WorldBackgroundsController>();
		List<WorldBackgroundItemController> backgroundItems = new List<WorldBackgroundItemController>();
		// For each catalogue machine this makes a bare Island child and a Background child. The
		// Background's machineId is set before Wire, and the item joins the list handed to the
		// backgrounds controller after the loop.
		foreach (Machine machine in Machine.GetAll()) {
			Child(islands.transform, "Island" + machine.id);
			WorldBackgroundItemController item = Child(backgrounds.transform, "Background" + machine.id).AddComponent<WorldBackgroundItemController>();
			item.machineId = machine.id;
			Wire(item);
			backgroundItems.Add(item);
		}
		EngineHost.SetField(backgrounds, "backgrounds", backgroundItems);

		WorldClawbertController clawbert = Child(canvas, "Clawbert").AddComponent<WorldClawbertController>();
		Wire(clawbert);

		WorldSelectMachineController select = Child(canvas, "WorldSelect").AddComponent<WorldSelectMachineController>();
		// All four references are set before Wire, so Wire only generates the rest.
		EngineHost.SetField(select, "worldsContainerController", islands);
		EngineHost.SetField(select, "worldBackgroundsController", backgrounds);
		EngineHost.SetField(select, "worldClawbertController", clawbert);
		EngineHost.SetField(select, "collectionContentController", popups["PopupCollectionContent"].GetComponent<PopupCollectionContentController>());
		Wire(select);
	}

	static void BuildLoadingAnimationScene()
	{
		GameObject loading = new GameObject("LoadingAnimation");
		// Starts fully opaque so the fade runs from 1 to 0. The same CanvasGroup is set as
		// canvasGroup before Wire, so Wire adds no second one.
		loading.AddComponent<CanvasGroup>().alpha = 1f;
		LoadingAnimationController controller = loading.AddComponent<LoadingAnimationController>();
		EngineHost.SetField(controller, "canvasGroup", loading.GetComponent<CanvasGroup>());
		Wire(controller);
	}

	static void BuildCamera()
	{
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		// When the camera is orthographic this is half the view height in world units, so 5 shows
		// 10 units from top to bottom.
		camera.orthographicSize = 5f;
	}

	static Transform BuildCanvas()
	{
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
		return canvas.transform;
	}

	/// <summary>
	/// Each popup is an active object holding its controller, with an inactive panel that its
	/// PopupAnimationsBehaviour shows and hides. The container registers them once they exist.
	/// </summary>
	static Dictionary<string, GameObject> BuildPopups(Transform canvas, string[] names, ToyCoinsPrizeNotificationController tcpnc)
	{
		GameObject container = Child(canvas, "Popups");
		Dictionary<string, GameObject> popups = new Dictionary<string, GameObject>();
		foreach (string name in names) {
			GameObject popup = Child(container.transform, name);
			GameObject panel = Child(popup.transform, "Panel");
			// Inactive at the start, so every popup begins hidden. The animations component and
			// the controller get this same panel object.
			panel.SetActive(false);
			PopupAnimationsBehaviour animations = popup.AddComponent<PopupAnimationsBehaviour>();
			EngineHost.SetField(animations, "popup", panel);

			// PopupType must return a PopupBaseController subclass, or this cast throws
			// InvalidCastException.
			PopupBaseController controller = (PopupBaseController)popup.AddComponent(PopupType(name));
			EngineHost.SetField(controller, "popup", panel);
			EngineHost.SetField(controller, "popupAnimationBehaviorObject", animations);
			EngineHost.SetField(controller, "queueable", QueueablePopups.Contains(name));
			if (name == "PopupConfirmAdWatch") {
				popup.AddComponent<WatchAdBehaviour>();
			} else if (name == "PopupCollectionItem") {
				// This controller also gets the animations component in its capitalised Popup
				// field. Its rgc gets a Stars group inside the panel with four children, Star0 to
				// Star3.
				EngineHost.SetField(controller, "Popup", animations);
				RarityGroupController stars = Child(panel.transform, "Stars").AddComponent<RarityGroupController>();
				for (int i = 0; i < 4; i++) {
					Child(stars.transform, "Star" + i);
				}
				EngineHost.SetField(controller, "rgc", stars);
			} else if (name == "PopupCollectionContent") {
				PageButtonController pageButton = Child(popup.transform, "PageButtonPrefab").AddComponent<PageButtonController>();
				Wire(pageButton);
				EngineHost.SetField(controller, "pageNumberPrefab", pageButton.gameObject);
				if (tcpnc != null) {
					EngineHost.SetField(controller, "tcpnc", tcpnc);
				}
			}
			// Generated references normally go under the panel and hide with it;
			// PopupBuyLimitedOffer's go under the always-active popup root instead.
			Wire(controller, name == "PopupBuyLimitedOffer" ? popup.transform : panel.transform);
			popups.Add(name, popup);
		}
		container.AddComponent<PopupContainerController>();
		return popups;
	}

	static Type PopupType(string name)
	{
		switch (name) {
		case "PopupGetCoin": return typeof(PopupGetCoinController);
		case "PopupGetGem": return typeof(PopupGetGemController);
		case "PopupCollectEgg": return typeof(CollectEggController);
		case "PopupPasscode": return typeof(PopupPasscodeController);
		case "PopupMenu": return typeof(PopupMenuController);
		case "PopupWorldLocked": return typeof(PopupWorldLockedController);
		case "PopupConfirmAdWatch": return typeof(PopupConfirmAdWatchController);
		case "PopupConflictingData": return typeof(PopupConflictingDataController);
		case "PopupBlockingOverlay": return typeof(PopupBlockingOverlay);
		case "PopupBuyCoins": return typeof(PopupBuyCoins);
		case "PopupChargeCoinsPerPlay": return typeof(PopupChargeCoinsPerPlayController);
		case "PopupConfirmBuyHat": return typeof(PopupConfirmBuyHatController);
		case "PopupBuyLimitedOffer": return typeof(PopupBuyLimitedOffer);
		case "PopupCollectionContent": return typeof(PopupCollectionContentController);
		case "PopupCollectionItem": return typeof(PopupCollectionItem);
		default: return typeof(PopupBaseController);
		}
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject child = new GameObject(name);
		// With worldPositionStays false the child keeps its identity local pose, so it sits at the
		// parent's origin.
		child.transform.SetParent(parent, false);
		return child;
	}

	/// <summary>
	/// Fills every serialized reference still empty with a child object named after the field,
	/// holding the component the field asks for (the text, slider, button or container it shows).
	/// </summary>
	public static void Wire(Component component, Transform under = null)
	{
		Transform parent = under != null ? under : component.transform;
		// Walks from the concrete type up to, but not into, MonoBehaviour. DeclaredOnly lists each
		// class's own fields once, which also reaches private fields of base classes.
		for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
				Type fieldType = field.FieldType;
				// Fields already holding a value are skipped, so links set earlier with SetField
				// take precedence.
				if (!serialized || field.GetValue(component) != null || !(fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType))) {
					continue;
				}
				GameObject child = Child(parent, field.Name);
				if (fieldType == typeof(GameObject)) {
					field.SetValue(component, child);
				} else if (fieldType == typeof(Transform)) {
					field.SetValue(component, child.transform);
				} else {
					Component added = child.AddComponent(fieldType);
					field.SetValue(component, added);
					// MonoBehaviour components are wired in turn; for example, a Button made for a
					// grabButton field gets its own empty references filled beneath it.
					if (added is MonoBehaviour) {
						Wire(added);
					}
				}
			}
		}
	}
}
