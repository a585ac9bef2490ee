using System.Linq;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The breakables: BreakMe (a tetrahedron that Breaker splits into one fleck per triangle at start), Crate (a
    /// structure, tag Structure, split the same way when the Sword touches it), and FPSPlayer (W, A, S, D; its
    /// Fire1 ray hits nothing here). The sword scores through a Scoring whose GameDirector stays inactive.
    /// </summary>
    public static class DemoBreakables
    {
        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("Canvas").transform;
            Breakable("BreakMe", Build.Go("Breakables").transform).AddComponent<BreakMe>();
            Breakable("Crate", Build.Go("Structures").transform).tag = "Structure";

            var game = Build.Go("Game");
            game.SetActive(false);
            var director = Build.Add<Game.GameDirector>("GameDirector", game.transform);
            var scoring = Build.Add<Scoring.Scoring>("Scoring", canvas);
            Build.Set(scoring, "gameDirector", director);
            Build.Set(scoring, "canvas", canvas.gameObject);
            Build.Set(scoring, "scores", Build.Asset<Scores>());
            Build.Set(scoring, "scorePrefab", Build.Go("Point", game.transform, typeof(TextMeshProUGUI)));
            var sword = Build.Add<Game.Sword>("Sword");
            Build.Set(sword, "gameDirector", director);
            Build.Set(sword, "scoring", scoring);

            var player = Build.Add<FPSPlayer>("FPSPlayer");
            Demos.Watch(canvas, () =>
                $"flecks: {Engine.AllObjects(false).Count(g => g.name.StartsWith("Fleck "))}, FPSPlayer: {player.transform.position}");
        }

        /// <summary>An object with a four-triangle mesh, a renderer, a collider, Breaker and ParticleBreak.</summary>
        private static GameObject Breakable(string name, Transform parent)
        {
            var go = Build.Go(name, parent, typeof(MeshRenderer), typeof(BoxCollider), typeof(Breaker), typeof(ParticleBreak));
            go.AddComponent<MeshFilter>().mesh = new Mesh
            {
                vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.forward },
                normals = new Vector3[4], uv = new Vector2[4],
                triangles = new[] { 0, 2, 1, 0, 1, 3, 0, 3, 2, 1, 2, 3 }
            };
            return go;
        }
    }
}
