using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivarel.Tests
{
    /// <summary>Builds scene objects in code, as a Unity scene would hold them, on a clean engine.</summary>
    public static class TestScene
    {
        /// <summary>A new object holding T, its fields set (as the Inspector would) before it wakes.</summary>
        public static T Make<T>(string name, System.Action<T> setup = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            // Unity holds back Awake and OnEnable for an inactive object, so setup fills the
            // fields first and activating it runs them.
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent);
            T component = go.AddComponent<T>();
            setup?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        public static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>A child object of parent holding a new T.</summary>
        public static T Part<T>(GameObject parent, string name) where T : Component => Child(parent.transform, name).AddComponent<T>();
        public static T Part<T>(Component parent, string name) where T : Component => Part<T>(parent.gameObject, name);

        /// <summary>The squad setup screen as its scene holds it, hidden until shown: "GameManager" with the list's ScrollRect and the
        /// formation cells, "SquadSetUpScreen" with the list row prefab and two ground players, at DC and ST.</summary>
        public static SquadPlayerManage SquadScreen(params GameObject[] gridCells)
        {
            var list = new GameObject("SquadList");
            // The list at x -3000 and the row prefab at y -3000 start far outside the ground
            // players' 100×100 boxes, so no row touches one until a test moves it there.
            list.transform.position = new Vector3(-3000, 0, 0);
            Make<GameManager>("GameManager", g =>
            {
                g.blackColorImage = Color.black;
                g.MainScroll = Part<ScrollRect>(g, "MainScroll");
                g.MainScroll.content = list.transform;
                g.STPositionGrid = gridCells.Select(c => c.transform).ToList();
                // All four fields share one empty list instance.
                g.AMLPositionGrid = g.MLPositionGrid = g.DMLPositionGrid = g.DLPositionGrid = new List<Transform>();
            });
            var screen = new GameObject("SquadSetUpScreen");
            // The screen stays hidden, so SquadPlayerManage does not wake until a test shows it.
            screen.SetActive(false);
            var manage = screen.AddComponent<SquadPlayerManage>();
            manage.teamFormationText = Part<TextMeshProUGUI>(screen, "Formation");
            manage.roleArea = Child(screen.transform, "RoleArea");
            manage.playerRowPrefab = SquadRow();
            // There is one ground player left of centre and one right of it. Each has its texts,
            // endurance image and warning bar, plus a 100×100 collider for rows to hit.
            foreach (var at in new[] { new Vector3(-380, 0, 0), new Vector3(390, 0, 0) })
            {
                var g = Part<PlayerPositionDragged>(screen, "GroundPlayer");
                g.transform.localPosition = at;
                (g.name, g.endurance, g.id) = (Part<TextMeshProUGUI>(g, "Name"), Part<Image>(g, "Endurance"), Part<TextMeshProUGUI>(g, "Id"));
                g.informationIconBar = Child(g.transform, "WrongPosition");
                g.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            }
            return manage;
        }

        /// <summary>A row of the squad list (layer 9, which the ground players' triggers know): its texts, the id text at child 4, the current role under child 9.</summary>
        static GameObject SquadRow()
        {
            var row = new GameObject("SquadRow") { layer = 9 };
            row.transform.position = new Vector3(0, -3000, 0);
            row.AddComponent<Image>();
            row.AddComponent<Button>();
            // Only the row's collider is a trigger; the ground players' colliders are solid.
            row.AddComponent<BoxCollider2D>().isTrigger = true;
            // Child order is fixed: index 4 must be the id text and 9 the role's parent, while 7
            // and 8 stay empty.
            GameObject[] c = Enumerable.Range(0, 10).Select(i => Child(row.transform, "Child" + i)).ToArray();
            var s = row.AddComponent<Scrolling>();
            (s.PlayerName, s.PlayerRoleText, s.PlayerIsPlaying, s.PlayerPosition) =
                (c[0].AddComponent<TextMeshProUGUI>(), c[1].AddComponent<TextMeshProUGUI>(), c[2].AddComponent<TextMeshProUGUI>(), c[3].AddComponent<TextMeshProUGUI>());
            // Child 4's text has no Scrolling field, so it can be reached only by its index.
            c[4].AddComponent<TextMeshProUGUI>();
            s.PlayerInformationIcon = c[5];
            c[5].AddComponent<Image>();
            s.enduranceBar = c[6].AddComponent<Image>();
            s.PlayerCurrentRole = Part<TextMeshProUGUI>(c[9], "Role");
            return row;
        }
    }
}
