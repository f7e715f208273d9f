/*
 * A plain stand-in for the Leap Motion SDK: no device is here. The device's part is played by
 * Controller.Swipe, which the start calls to report a swipe as the hardware would; the next
 * Frame() holds it. Gesture settings are printed as the device takes them.
 */
using System;
using System.Collections.Generic;

namespace Leap
{
    public class Vector
    {
        public float x, y, z;
        public Vector(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public class Gesture
    {
        public enum GestureType { TYPE_INVALID, TYPE_SWIPE }

        public GestureType Type { get; internal set; }
        internal Vector Motion;
    }

    public class SwipeGesture : Gesture
    {
        public SwipeGesture(Gesture gesture) { Type = gesture.Type; Motion = gesture.Motion; }
        public Vector Direction { get { return Motion; } }
    }

    public class Frame
    {
        readonly List<Gesture> gestures;
        internal Frame(List<Gesture> gestures) { this.gestures = gestures; }
        public List<Gesture> Gestures() { return gestures; }
    }

    public class Config
    {
        public bool SetFloat(string key, float value) { Console.WriteLine("leap: " + key + " = " + value); return true; }
        public bool Save() { Console.WriteLine("leap: config saved"); return true; }
    }

    public class Controller
    {
        static readonly List<Gesture> pending = new List<Gesture>();
        readonly HashSet<Gesture.GestureType> enabled = new HashSet<Gesture.GestureType>();
        readonly Config config = new Config();

        public Config Config { get { return config; } }

        public static void Swipe(float x, float y, float z)
        {
            pending.Add(new SwipeGesture(new Gesture()) { Type = Gesture.GestureType.TYPE_SWIPE, Motion = new Vector(x, y, z) });
        }

        public void EnableGesture(Gesture.GestureType type)
        {
            enabled.Add(type);
            Console.WriteLine("leap: " + type + " enabled");
        }

        public Frame Frame()
        {
            var gestures = pending.FindAll(g => enabled.Contains(g.Type));
            pending.Clear();
            return new Frame(gestures);
        }

        public void Dispose()
        {
            enabled.Clear();
        }
    }
}
