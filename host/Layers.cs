/*
 * Builds, in code, the layer prefabs that levels are made of. Prefabs first makes one chain link
 * prefab. It then calls Layer once per entry, and the order of the list is the layer order. Layer
 * makes a root object, lets its lambda add children at local positions, and turns the root into a
 * prefab. The helpers build on one another: Trigger is a Solid with isTrigger set, Obstacle is a
 * Solid with a sprite, and Animated adds an animation to an Obstacle. The tags set here are the
 * ones the host's hit, enter, exit, collide and pass commands look up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    // LevelLoader's layer prefabs; a level file's layer number n builds the n-th of them.
    public static class Layers
    {
        public static List<LayerPrefab> Prefabs()
        {
            // The link is made before any layer because the Chain layer's chain points at it as
            // linkPrefab. Its box is 0.15 wide and 0.5 tall, so Game's Upright counts it as a
            // wall.
            Link link = Build.Obj<Link>("Link", null, true, "Chain");
            link.gameObject.AddComponent<Rigidbody2D>();
            link.gameObject.AddComponent<HingeJoint2D>();
            link.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.15f, 0.5f);
            Build.Prefab(link);
            // Moving, adding or dropping an entry renumbers every layer after it, and so changes
            // what existing level files build.
            return new List<LayerPrefab>
            {
                Layer("Basket", l => Basket(l, 0, -1)),
                Layer("Obstacle", l =>
                {
                    Obstacle(l, "Spikes", 1.2f, 1);
                    Basket(l, -1, -2);
                }),
                Layer("Walls", l =>
                {
                    // A 0.2 by 10 box is taller than it is wide, so the host's hit command meets
                    // it sideways and flips the ball's x velocity. At x = ±2.3 the two walls frame
                    // the layer.
                    Solid(l, "LeftWall", "Wall", -2.3f, 0, 0.2f, 10);
                    Solid(l, "RightWall", "Wall", 2.3f, 0, 0.2f, 10);
                    Basket(l, 0, -1);
                }),
                Layer("Finish", l => Trigger(l, "Finish", "Finish", 0, 0, 6, 1)),
                Layer("DoubleTap", l =>
                {
                    Trigger(l, "DoubleTapZone", "DoubleTap", 0, 2, 5, 2);
                    Basket(l, 0, -2);
                }),
                Layer("ThreePointZone", l =>
                {
                    Trigger(l, "Zone", "ThreePointLimit", 0, 1, 5, 3);
                    Basket(l, 0, -3);
                }),
                Layer("Animated", l =>
                {
                    // The trigger at y 3 starts the Swing clip of the obstacle at y 2 below it.
                    // The second trigger does the same for Slide, at y 1 and y 0.
                    Trigger(l, "WakeUp", "WakeUp", 0, 3, 5, 0.5f).gameObject.AddComponent<AnimationWakeUp>().ObjectsToAnimate = new[] { Animated(l, "Swinger", "Swing", 1.5f, 2) };
                    Trigger(l, "WakeUpWithPause", "WakeUpWithPause", 0, 1, 5, 0.5f).gameObject.AddComponent<AnimationWakeUp>().ObjectsToAnimate = new[] { Animated(l, "Slider", "Slide", -1.5f, 0) };
                    AnimationLoop loop = Trigger(l, "Loop", "LoopAnimation", 0, -1, 5, 0.5f).gameObject.AddComponent<AnimationLoop>();
                    // AnimationLoop's animation, clip name and loop start are set by field name
                    // through Build.Set, so these strings must match that script's field names.
                    Build.Set(loop, "anim", Animated(l, "Spinner", "Spin", 1.5f, -2));
                    Build.Set(loop, "animName", "Spin");
                    Build.Set(loop, "loopStartTime", 0.2f);
                    Basket(l, -1, -3);
                }),
                Layer("Button", l =>
                {
                    LevelButton button = Trigger(l, "Button", "Button", -1, 2, 1, 0.5f).gameObject.AddComponent<LevelButton>();
                    // The door is an obstacle at the layer's centre, and it is the only object the
                    // button toggles.
                    button.objectsToToggle = new[] { Obstacle(l, "Door", 0, 0) };
                    Build.Set(button, "anim", Build.Anim(button.gameObject, "Press"));
                    Basket(l, 1, -2);
                }),
                Layer("Bouncy", l =>
                {
                    // The platform and the tramp are wider than they are tall, so the host's hit
                    // command bounces the ball off them vertically, unlike the two walls.
                    Solid(l, "Platform", "Platform", -1, 1, 2, 0.2f);
                    Solid(l, "Tramp", "Tramp", 1, 0, 1.5f, 0.2f);
                    Solid(l, "LeftWall", "Wall", -2.3f, 0, 0.2f, 10);
                    Solid(l, "RightWall", "Wall", 2.3f, 0, 0.2f, 10);
                    Basket(l, 0, -2);
                }),
                Layer("Chain", l =>
                {
                    // The anchors are children of the chain, so their x of ±1.5 is relative to the
                    // chain at (0, 3).
                    Chain chain = Build.Obj<Chain>("Chain", l, true, null, 0, 3);
                    chain.linkPrefab = link;
                    chain.anchorA = Anchor(chain.transform, "AnchorA", -1.5f);
                    chain.anchorB = Anchor(chain.transform, "AnchorB", 1.5f);
                    Basket(l, 0, -3);
                }),
                Layer("Vortex", l =>
                {
                    // The Vortex gets a circle collider. Upright is false for anything that is not
                    // a box, so hit treats the vortex as met from above or below.
                    Build.Obj<Vortex>("Vortex", l, true, "Vortex", 0, -1).gameObject.AddComponent<CircleCollider2D>();
                    Obstacle(l, "Rock", 0, 1);
                    Basket(l, 1.5f, -3);
                }),
            };
        }

        private static LayerPrefab Layer(string name, Action<Transform> fill)
        {
            LayerPrefab layer = Build.Obj<LayerPrefab>(name, null, true, "layer");
            // A layer is 10 high, the same as the height of the walls.
            layer.LayerSize = 10f;
            // The root exists before the lambda runs, so every helper can parent its objects to
            // layer.
            fill(layer.transform);
            return Build.Prefab(layer);
        }

        // A basket: the ball dropping through its trigger scores; its rim is solid.
        private static void Basket(Transform layer, float x, float y)
        {
            BasketScript basket = Build.Obj<BasketScript>("Basket", layer, true, "Basket", x, y);
            BoxCollider2D net = basket.gameObject.AddComponent<BoxCollider2D>();
            // The net is a trigger, 0.8 by 0.3. The host's pass command puts the ball at the
            // basket's position and sends this collider the trigger enter and exit.
            net.isTrigger = true;
            net.size = new Vector2(0.8f, 0.3f);
            basket.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("basket");
            // The rim sits 0.3 above the net. It is solid, 1 wide and 0.1 tall, and pass finds it
            // through GetComponentInChildren to send it the rim collision.
            RimScript rim = Build.Obj<RimScript>("Rim", basket.transform, true, "Rim", 0, 0.3f);
            rim.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.1f);
            // The field name "baset" is used as it stands, and it links the rim back to its
            // basket.
            Build.Set(rim, "baset", basket);
        }

        private static GameObject Obstacle(Transform layer, string name, float x, float y)
        {
            // Every obstacle has the tag "obstacle" and a 1 by 0.5 box.
            GameObject obstacle = Solid(layer, name, "obstacle", x, y, 1, 0.5f).gameObject;
            obstacle.AddComponent<SpriteRenderer>().sprite = Build.Sprite("obstacle");
            return obstacle;
        }

        private static Rigidbody2D Anchor(Transform chain, string name, float x)
        {
            Rigidbody2D anchor = Build.Obj<Rigidbody2D>(name, chain, true, null, x, 0);
            // Static anchors stay where they are placed and hold both ends of the chain.
            anchor.bodyType = RigidbodyType2D.Static;
            return anchor;
        }

        private static Animation Animated(Transform layer, string name, string clip, float x, float y)
        {
            return Build.Anim(Obstacle(layer, name, x, y), clip);
        }

        private static BoxCollider2D Solid(Transform layer, string name, string tag, float x, float y, float width, float height)
        {
            BoxCollider2D box = Build.Obj<BoxCollider2D>(name, layer, true, tag, x, y);
            box.size = new Vector2(width, height);
            return box;
        }

        private static BoxCollider2D Trigger(Transform layer, string name, string tag, float x, float y, float width, float height)
        {
            BoxCollider2D box = Solid(layer, name, tag, x, y, width, height);
            // A trigger keeps the name, tag, position and size rules of Solid; only isTrigger is
            // added.
            box.isTrigger = true;
            return box;
        }
    }
}
