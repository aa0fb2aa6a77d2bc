/*
 * Runs the touch components against simulated mouse input on a fixed orthographic camera. Each one
 * is checked on the events it raises and the positions it reports. Down, Up and Move each set the
 * mouse and step one frame, so a press and its release always fall on separate frames. Add builds
 * each component on a fresh object and steps once before the test subscribes. Drag events are
 * compared as formatted Vector3 strings, so the expected values are rounded to two decimals.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using LansaNo.Touch;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The touch helpers, on an orthographic camera over a 640x1136 screen (100 pixels a unit).</summary>
    public class TouchTests : Play
    {
        public TouchTests()
        {
            var cam = Host.Scenes.MainCamera();
            cam.orthographic = true;
            // Half of 1136 pixels at 100 pixels per unit gives 5.68. With the camera at the
            // origin, screen (320, 568) maps to world (0, 0) and screen (0, 0) maps to (-3.2,
            // -5.68).
            cam.orthographicSize = 5.68f;
            cam.transform.position = new Vector3(0, 0, -10);
        }

        static void Down(float x, float y) { UnityEngine.Input.SetMouse(0, true, new Vector3(x, y)); Engine.Step(); }
        static void Up(float x, float y) { UnityEngine.Input.SetMouse(0, false, new Vector3(x, y)); Engine.Step(); }
        static void Move(float x, float y) { UnityEngine.Input.mousePosition = new Vector3(x, y); Engine.Step(); }

        static T Add<T>(params System.Type[] more) where T : Component => Add<T>(null, more);
        static T Add<T>(System.Action<T> set, params System.Type[] more) where T : Component
        {
            // The object starts inactive so that set can configure the component before its Awake
            // and OnEnable run. The step after activation lets Start run before the test
            // subscribes.
            var go = new GameObject(typeof(T).Name, more);
            go.SetActive(false);
            var t = go.AddComponent<T>();
            set?.Invoke(t);
            go.SetActive(true);
            Engine.Step();
            return t;
        }

        [Fact]
        public void SwipeTellsItsDirectionOrATap()
        {
            var swipe = Add<Swipe>(typeof(SpriteRenderer), typeof(LansaNo.App.Sample.SampleSwipe));
            var seen = new List<string>();
            ((IObservableSwipeLeft)swipe).OnSwipeLeft().Subscribe(_ => seen.Add("left"));
            ((IObservableSwipeRight)swipe).OnSwipeRight().Subscribe(_ => seen.Add("right"));
            ((IObservableSwipeUp)swipe).OnSwipeUp().Subscribe(_ => seen.Add("up"));
            ((IObservableSwipeDown)swipe).OnSwipeDown().Subscribe(_ => seen.Add("down"));
            ((IObservableTouchUp)swipe).OnTouchUp().Subscribe(_ => seen.Add("tap"));
            Down(300, 500); Up(100, 500);
            Engine.Run(0.6f);
            // A left swipe leaves the sprite half a unit in from the left edge, at x -3.2.
            Assert.Equal(-3.2f + 0.5f, swipe.transform.position.x, 2);
            Down(100, 500); Up(300, 500);
            Down(300, 300); Up(300, 500);
            Down(300, 500); Up(300, 300);
            Engine.Run(0.6f);
            Assert.Equal(-5.68f + 0.5f, swipe.transform.position.y, 2);
            // A 10-pixel move counts as a tap. A press held 1.2 seconds before moving 200 pixels
            // raises nothing, so the list ends with "tap".
            Down(300, 500); Up(310, 500);
            Down(300, 500); Engine.Run(1.2f); Up(100, 500);
            Assert.Equal(new[] { "left", "right", "up", "down", "tap" }, seen);
        }

        [Fact]
        public void LongTapReportsAHeldPressAfterItsThreshold()
        {
            var tap = (IObservableLongTap)Add<LongTap>();
            var count = 0;
            tap.OnLongTap().Subscribe(_ => count++);
            // A half-second hold raises nothing. Holding past the threshold raises an event on
            // many frames, 20 to 40 in 1.5 seconds, and releasing stops them.
            Down(320, 568); Engine.Run(0.5f); Up(320, 568);
            Assert.Equal(0, count);
            Down(320, 568); Engine.Run(1.5f);
            Assert.InRange(count, 20, 40);
            Up(320, 568);
            var held = count;
            Engine.Run(0.5f);
            Assert.Equal(held, count);
        }

        [Fact]
        public void DoubleClickAndDoubleTouchNeedASecondPressWithinTheirInterval()
        {
            var click = Add<DoubleClick>(typeof(LansaNo.App.Sample.SampleDoubleClick));
            var touch = Add<DoubleTouch2D>(typeof(BoxCollider2D), typeof(LansaNo.App.Sample.SampleDoubleTouch));
            var seen = new List<string>();
            click.OnDoubleClickDown().Subscribe(_ => seen.Add("click"));
            touch.OnDoubleTouchDown().Subscribe(p => seen.Add("touch " + p));
            Engine.Run(0.5f);
            // Presses half a second apart are too slow for a double press. The pair 0.1 seconds
            // apart counts.
            Down(320, 568); Up(320, 568); Engine.Run(0.5f);
            Down(320, 568); Up(320, 568);
            Assert.Empty(seen);
            Engine.Run(0.5f);
            Down(320, 568); Up(320, 568); Engine.Run(0.1f);
            Down(320, 568); Up(320, 568);
            // The touch reports its world point, so a press at the screen centre reads as the
            // origin.
            Assert.Equal(new[] { "click", "touch (0.00, 0.00, 0.00)" }, seen);
            Assert.Equal(new[] { "OnDoubleClickDown", "OnDoubleClickUp", "OnDoubleTouchDown", "OnDoubleTouchUp" }, Log.Where(l => l.StartsWith("OnDouble")).OrderBy(l => l));
            Engine.Run(0.5f);
            // Off the collider at the origin, only the double click fires, so the count goes from
            // 2 to 3.
            Down(100, 100); Up(100, 100); Engine.Run(0.1f);
            Down(100, 100); Up(100, 100);
            Assert.Equal(3, seen.Count);
        }

        [Fact]
        public void PerspectiveDragStartsAndEndsOnlyOnItsPlane()
        {
            // A plane the camera's rays cross above the middle of the screen and miss below it.
            var drag = Add<DragPerspective>(d => d.Set("_PlaneNormal", new Vector3(0, 10, -1)).Set("_PlaneD", -0.995f));
            var seen = new List<string>();
            // Drops back-to-back repeats, so each run of drag frames is recorded once.
            void See(string s) { if (seen.LastOrDefault() != s) seen.Add(s); }
            drag.OnDragStart().Subscribe(_ => See("start"));
            drag.OnDrag().Subscribe(_ => See("drag"));
            drag.OnDragEnd().Subscribe(_ => See("end"));
            // A press below the middle of the screen misses the plane, so moving onto it
            // afterwards still starts no drag. Likewise, a release that misses the plane ends
            // nothing, which is why the second press has no "end".
            Down(320, 300); Move(320, 900); Up(320, 900);
            Assert.Empty(seen);
            Down(320, 800); Move(320, 900); Up(320, 300);
            Down(320, 800); Move(320, 900); Up(320, 900);
            Assert.Equal(new[] { "start", "drag", "start", "drag", "end" }, seen);
        }

        [Fact]
        public void DragsReportStartMoveAndEndInTheirCoordinates()
        {
            var providers = new IObservableDragStart[]
            {
                Add<Drag2D>(typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(LansaNo.App.Sample.SampleDrag)), Add<Drag2DNoCollider>(), Add<DragScreen>(),
                Add<DragPerspective>(d => d.Set("_PlaneNormal", Vector3.back)),
            };
            Engine.Step();
            var seen = new List<string>();
            foreach (var p in providers)
            {
                var name = p.GetType().Name;
                p.OnDragStart().Subscribe(v => seen.Add(name + " start " + v));
                ((IObservableDrag)p).OnDrag().Take(1).Subscribe(v => seen.Add(name + " drag"));
                ((IObservableDragEnd)p).OnDragEnd().Subscribe(v => seen.Add(name + " end " + v));
            }
            var dragged = ((Component)providers[0]).gameObject;
            Down(320, 568); Move(420, 568);
            // While dragged, the 2D object moves to the Ignore Raycast layer and sorting order 1.
            // Both are restored once it is released.
            Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), dragged.layer);
            Assert.Equal(1, dragged.GetComponent<SpriteRenderer>().sortingOrder);
            Up(420, 568);
            Engine.Step();
            Assert.Equal(new Vector3(1, 0, 0), dragged.transform.position);
            Assert.Equal(0, dragged.layer);
            Assert.Equal(0, dragged.GetComponent<SpriteRenderer>().sortingOrder);
            Assert.Contains("Drag2D start (0.00, 0.00, 0.00)", seen);
            Assert.Contains("Drag2D drag", seen);
            Assert.Contains("Drag2D end (1.00, 0.00, 0.00)", seen);
            // DragScreen reports the pointer as pixels divided by 100, Drag2DNoCollider keeps the
            // camera's z of -10, and the others report plane or world points.
            Assert.Contains("DragScreen start (3.20, 5.68, 0.00)", seen);
            Assert.Contains("DragScreen end (4.20, 5.68, 0.00)", seen);
            Assert.Contains("Drag2DNoCollider end (1.00, 0.00, -10.00)", seen);
            Assert.Contains("DragPerspective end (1.00, 0.00, 0.00)", seen);
            Assert.Contains("DragPerspective drag", seen);

            seen.Clear();
            // A press at (100, 100) is off the collider, so Drag2D stays silent while
            // Drag2DNoCollider still reports an end.
            Down(100, 100); Up(150, 100);
            Assert.DoesNotContain(seen, s => s.StartsWith("Drag2D "));
            Assert.Contains(seen, s => s.StartsWith("Drag2DNoCollider end"));
        }
    }
}
