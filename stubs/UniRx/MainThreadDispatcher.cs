// Stand-in for UniRx's MainThreadDispatcher: Post runs the action on the next frame, on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        static List<Action> posted = new List<Action>();
        List<Action> ready = new List<Action>();

        // The stand-ins post from the main thread only, so the dispatcher object is made here.
        public static void Post(Action action)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            posted.Add(action);
        }

        void Update()
        {
            List<Action> run = ready;
            ready = new List<Action>();
            foreach (Action action in run)
                action();
        }

        // What was posted up to the end of this frame runs in the next frame's Update.
        void LateUpdate()
        {
            ready.AddRange(posted);
            posted.Clear();
        }
    }
}
