// Scene "UI": the views under the UI root, each with the NGUI objects its inspector fields name: the
// UIX panels the game's states bind to, the older *Widget panels, and the utility components (the
// objects hidden during gameplay, a click sound, the wrap content of the wrapped lists). A view joins
// the scene with one line in BuildUI, e.g. `Panel<UIXErrorDialog>(root);`.
using System;
using System.Reflection;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildUI()
		{
			Transform root = Add<UIPanel>(Obj("UI Root")).transform;

			Panel<UIXWaitingForNetwork>(root);
			Panel<UIXAutoUpdate>(root);
			Panel<UIXErrorDialog>(root);
			Panel<UIXConfirmDialog>(root);
			Panel<UIXAcceptAgreement>(root);
			Panel<UIXRegisterDialog>(root);
			Panel<UIXRecoverDialog>(root);
			Panel<UIXRequireLogin>(root);
			Panel<UIXAddFriend>(root);
			Panel<UIXSelectFlag>(root);
			UIXUserAccountBar bar = Panel<UIXUserAccountBar>(root);
			UIXUserAccountMenu menu = Panel<UIXUserAccountMenu>(root);
			Panel<UIXUserAccountSigninPopup>(root);
			Panel<UIXSongSelect>(root, s => WrappedList<UIXWrappedSongSelectList, UIXSongSelectListItem>(s, "LstCovers", UIScrollView.Movement.Horizontal, 5));
			Panel<UIXSongResults>(root);
			Panel<UIXResults>(root);
			Panel<UIXRankingDialog>(root, d => WrappedList<UIXWrappedRankList, UIXWrappedListItem>(d, "LstRankings", UIScrollView.Movement.Vertical));

			Panel<BootScreenWidget>(root);
			Panel<ConnectWidget>(root);
			Panel<AcceptTermsDlgWidget>(root);
			Panel<AvatarWidget>(root);
			Panel<ContinueWidget>(root);
			Panel<CreditsWidget>(root);
			Panel<BackButtonWidget>(root);

			Add<DisableObjetsDurringGameplay>(Obj("DisableObjetsDurringGameplay", root), d => d.Objects = new[] { bar.gameObject, menu.gameObject });

			Transform prefabs = Obj("Prefabs", root).transform;
			prefabs.gameObject.SetActive(false);
			Panel<UIXSongManagerListItem>(prefabs);
		}

		/// <summary>
		/// A view (a UIX panel or a *Widget) on its own object under the parent. set gives the values
		/// and parts the plain objects would not (it runs first); then every field still unset gets an
		/// object of its own.
		/// </summary>
		public static T Panel<T>(Transform parent, Action<T> set = null) where T : Component
		{
			T view = Add<T>(Obj(typeof(T).Name, parent));
			set?.Invoke(view);
			Fill(view);
			return view;
		}

		/// <summary>A part of a view of a given (sub)class in the view's field, on a child object named after the field, set and then filled.</summary>
		static TPart Part<TPart>(Component owner, string field, Action<TPart> set = null) where TPart : Component
		{
			TPart part = Add<TPart>(Obj(field, owner.transform));
			set?.Invoke(part);
			Fill(part);
			owner.GetType().GetField(field).SetValue(owner, part);
			return part;
		}

		/// <summary>
		/// A wrapped list: a scroll view (a clipping panel) holding the container of the items, which
		/// wraps its content, lays it out and centres the chosen item; the item prefab of the list's kind,
		/// and the fixed set of items (copies of the prefab) the wrap content reuses.
		/// </summary>
		static TList WrappedList<TList, TItem>(Component owner, string field, UIScrollView.Movement movement, int items = 0) where TList : UIXWrappedList where TItem : UIXWrappedListItem
		{
			return Part<TList>(owner, field, list =>
			{
				GameObject scroll = Obj("ScrollView", list.transform);
				Add<UIPanel>(scroll);
				list.ScrollView = Add<UIScrollView>(scroll, s => s.movement = movement);
				GameObject container = Obj("Container", scroll.transform);
				Add<UIGrid>(container);
				Add<UIWrapContentEx>(container);
				list.CenterOnChild = Add<UICenterOnChild>(container);
				list.Container = container.transform;
				GameObject prefab = Obj("ListItemPrefab");
				prefab.SetActive(false);
				TItem item = Add<TItem>(prefab);
				Fill(item);
				list.ListItemPrefab = item;
				if (item is UIXSongSelectListItem cover)
				{
					Add<UIPlaySFX>(cover.CoverButton.gameObject, p => p.cue = SystemSFX.Cue.GenericButtonPressCue);
				}
				for (int i = 0; i < items; i++)
				{
					GameObject slot = (GameObject)UnityEngine.Object.Instantiate(prefab);
					slot.name = "Item" + i;
					slot.transform.parent = container.transform;
					slot.SetActive(true);
				}
			});
		}

		/// <summary>
		/// Each unset public field of a view part (an NGUI or UIX component) gets a child object of the
		/// field's name holding it, filled in turn; a GameObject or Transform field a bare child; a field
		/// named *Prefab an inactive object outside the tree, as a prefab asset is; an array an empty
		/// array, as the inspector gives. States and managers are never made here.
		/// </summary>
		static void Fill(Component owner)
		{
			foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType;
				if (field.GetValue(owner) != null)
				{
					continue;
				}
				if (type.IsArray)
				{
					field.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
					continue;
				}
				bool part = typeof(Component).IsAssignableFrom(type) && !typeof(StateBase).IsAssignableFrom(type) && !typeof(EnhancedMonoBehavior).IsAssignableFrom(type);
				if (type != typeof(GameObject) && !part)
				{
					continue;
				}
				bool prefab = field.Name.EndsWith("Prefab", StringComparison.Ordinal);
				GameObject go = Obj(field.Name, prefab ? null : owner.transform);
				if (prefab)
				{
					go.SetActive(false);
				}
				if (type == typeof(GameObject))
				{
					field.SetValue(owner, go);
				}
				else if (type == typeof(Transform))
				{
					field.SetValue(owner, go.transform);
				}
				else
				{
					Component component = go.AddComponent(type);
					field.SetValue(owner, component);
					Fill(component);
				}
			}
		}
	}
}
