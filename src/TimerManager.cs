using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named one-shot timers counted down by frame time. The manager object is created on first use.
/// </summary>
public class TimerManager : MonoBehaviour
{
    public delegate void TimerManagerHandler(params object[] args);

    private class Timer
    {
        public float left;
        public TimerManagerHandler callback;
    }

    private static TimerManager instance;

    private Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

    private static TimerManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("TimerManager").AddComponent<TimerManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// A timer still waiting under the same name is replaced.
    /// </summary>
    public static void AddDelayTimer(string name, float seconds, TimerManagerHandler callback)
    {
        Timer timer = new Timer();
        timer.left = seconds;
        timer.callback = callback;
        Instance.timers[name] = timer;
    }

    public static void Destroy(string name)
    {
        Instance.timers.Remove(name);
    }

    private void Update()
    {
        // Callbacks may add or destroy timers, so a copy is walked and each entry is checked to be
        // still registered before it counts down.
        List<KeyValuePair<string, Timer>> copy = new List<KeyValuePair<string, Timer>>(timers);
        for (int i = 0; i < copy.Count; i++)
        {
            Timer timer;
            if (!timers.TryGetValue(copy[i].Key, out timer) || timer != copy[i].Value)
            {
                continue;
            }
            timer.left -= Time.deltaTime;
            if (timer.left <= 0)
            {
                timers.Remove(copy[i].Key);
                timer.callback();
            }
        }
    }
}
