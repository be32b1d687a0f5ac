// The school match: the Scene_MainGame prefab with its managers, the pause and result screens and the result effects,
// with the serialized array lengths the scripts index (two of everything: one per team or per digit).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	static class SetupMatch
	{
		static readonly Type[] sManagers = { typeof(ControllerManager), typeof(FieldManager), typeof(BallManager), typeof(CharacterNameManager),
			typeof(MainCharacterManager), typeof(MainGameManager), typeof(GameUiManager) };

		public static void Register()
		{
			Engine.RegisterPrefab("Scene_MainGame", BuildMainGame);
			Engine.RegisterPrefab("PauseManager", () => Pairs(Engine.Build<PauseManager>()).gameObject);
			Engine.RegisterPrefab("ResultManager", () => Pairs(Engine.Build<ResultManager>()).gameObject);
			foreach (string name in new[] { "WinEffect", "LoseEffect", "DrawEffect", "ReMatchEffect" }) Engine.RegisterPrefab(name, () => new GameObject(name));
		}

		static GameObject BuildMainGame()
		{
			GameObject root = Pairs(Engine.Build<Scene_MainGame>()).gameObject;
			foreach (Type t in sManagers)
			{
				GameObject g = Engine.Build(t, t.Name, root.transform);
				g.SetActive(true);
				Pairs(g.GetComponent(t));
			}
			ControllerManager controller = root.GetComponentInChildren<ControllerManager>();
			var sticks = new ControllerManager.StickObj[2];
			for (int i = 0; i < sticks.Length; i++)
			{
				Transform back = new GameObject("stickBack" + i).transform;
				back.SetParent(controller.transform, false);
				sticks[i] = new ControllerManager.StickObj { back = back, stick = Child(back, "stick"), button = Child(back, "button") };
			}
			Set(controller, "stickObj", sticks);
			Set(controller, "touchArea", null);
			return root;
		}

		static Transform Child(Transform parent, string name)
		{
			Transform t = new GameObject(name).transform;
			t.SetParent(parent, false);
			return t;
		}

		static void Set(object target, string field, object value) =>
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

		/// <summary>Gives every serialized array of objects two entries (blank placeholder children where none is set).</summary>
		static T Pairs<T>(T c) where T : Component
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				Type e = f.FieldType.GetElementType();
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
				if (e == null || !(e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e))) continue;
				Array old = (Array)f.GetValue(c);
				Array a = Array.CreateInstance(e, Math.Max(2, old?.Length ?? 0));
				for (int i = 0; i < a.Length; i++)
				{
					object v = old != null && i < old.Length ? old.GetValue(i) : null;
					if (v == null)
					{
						GameObject g = Engine.Build(e == typeof(GameObject) ? null : e, f.Name + i, c.transform);
						g.SetActive(true);
						v = e == typeof(GameObject) ? g : g.GetComponent(e);
					}
					a.SetValue(v, i);
				}
				f.SetValue(c, a);
			}
			return c;
		}
	}
}
