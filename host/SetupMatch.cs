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
			Engine.RegisterPrefab("PauseManager", () =>
			{
				PauseManager pause = Pairs(Engine.Build<PauseManager>());
				SetupSchoolEdit.SchoolDetails(SetupSchoolEdit.Get<SchoolDetailsDialog>(pause, "schoolDetailsDialog"));
				Under(pause, "pauseObj", typeof(PauseManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Select(f => f.Name).Where(n => n != "pauseObj").ToArray());
				return pause.gameObject;
			});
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
			GameUiManager ui = root.GetComponentInChildren<GameUiManager>(true);
			Under(ui, "addScoreObj", "addScoreSchoolNameText", "addScoreGroup", "hyphen", "addScorePlayer0", "addScorePlayer1", "addBeforeScoreGroup", "addBeforeScorePlayer0", "addBeforeScorePlayer1");
			Under(ui, "halfTimeScoreObj", "halfTimeTex", "halfTimeSchoolNameText", "halfTimeScorePlayer0", "halfTimeScorePlayer1", "halfTimeHyphen");
			ControllerManager controller = root.GetComponentInChildren<ControllerManager>(true);
			var sticks = new ControllerManager.StickObj[2];
			for (int i = 0; i < sticks.Length; i++)
			{
				Transform back = new GameObject("stickBack" + i).transform;
				back.SetParent(controller.transform, false);
				sticks[i] = new ControllerManager.StickObj { back = back, stick = Child(back, "stick"), button = Child(back, "button") };
			}
			SceneSetup.Set(controller, "stickObj", sticks);
			SceneSetup.Set(controller, "touchArea", null);
			return root;
		}

		/// <summary>Puts the objects of the fields under the object of the parent field, which starts hidden.</summary>
		static void Under(Component c, string parent, params string[] fields)
		{
			FieldInfo F(string n) => c.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			GameObject p = (GameObject)F(parent).GetValue(c);
			p.SetActive(false);
			foreach (string n in fields)
			{
				object v = F(n).GetValue(c);
				foreach (object o in v is Array a ? a.Cast<object>() : new[] { v })
					if (o is Component oc) oc.transform.SetParent(p.transform, false); else if (o is GameObject og) og.transform.SetParent(p.transform, false);
			}
		}

		static Transform Child(Transform parent, string name)
		{
			Transform t = new GameObject(name).transform;
			t.SetParent(parent, false);
			return t;
		}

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
