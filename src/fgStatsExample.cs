/*
 * A window of buttons that records stats through fgStats: each jump adds 1, and the time between
 * Start and Stop is added as playtime. Labels show the values GetBest returns for both keys.
 */
using UnityEngine;

public class fgStatsExample : MonoBehaviour
{
    private float _startTime;
    private Vector2 _scroll = Vector2.zero;

    private void OnGUI()
    {
        GUI.Window(0, new Rect(Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3, Screen.width / 4 * 2, Screen.height / 3 * 2), OnWindow, "Stats Example");
    }

    private void OnWindow(int pNum)
    {
        _scroll = GUILayout.BeginScrollView(_scroll);
        {
            if (GUILayout.Button("Jump!", GUILayout.Height(48)))
            {
                fgStats.Set("jump", 1, fgStats.TYPE.INT, fgStats.SORT.ACCUMULATE);
            }

            // A start time of 0 marks that no session is being timed.
            if (_startTime == 0)
            {
                if (GUILayout.Button("Start playing", GUILayout.Height(48)))
                {
                    _startTime = Time.time;
                }
            }
            else
            {
                if (GUILayout.Button("Stop playing", GUILayout.Height(48)))
                {
                    // Elapsed seconds since Start; resetting to 0 returns the button to "Start
                    // playing".
                    fgStats.Set("playtime", Time.time - _startTime, fgStats.TYPE.TIME, fgStats.SORT.ACCUMULATE);
                    _startTime = 0;
                }
            }

            if (GUILayout.Button("Clear stats", GUILayout.Height(48)))
            {
                fgStats.Reset();
                // Clearing also ends any running session so its time is not recorded afterwards.
                _startTime = 0;
            }

            GUILayout.Space(8);

            GUILayout.Label("Total jumps: " + fgStats.GetBest("jump"));
            GUILayout.Label("Total playtime: " + fgStats.GetBest("playtime"));
        }
        GUILayout.EndScrollView();
    }
}
