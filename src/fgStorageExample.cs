/*
 * Lets the user edit a string, save it under the key "saveString" in fgStorage.persistent, read it
 * back, or delete the stored data. The edit box starts with the saved value when one exists, and
 * the load button shows the last value read.
 */
using UnityEngine;

public class fgStorageExample : MonoBehaviour
{
    private string _saveString = "Change me!";
    private string _loadedString = string.Empty;
    private Vector2 _scroll = Vector2.zero;


    private void Awake()
    {
        // Without a stored value the default text is kept, so a first run shows "Change me!".
        if (fgStorage.persistent.Has("saveString")) _saveString = fgStorage.persistent.GetString("saveString");
    }


    private void OnGUI()
    {
        GUI.Window(0, new Rect(Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3, Screen.width / 4 * 2, Screen.height / 3 * 2), OnWindow, "Storage Example");
    }


    private void OnWindow(int pNum)
    {
        _scroll = GUILayout.BeginScrollView(_scroll);
        {
            GUILayout.BeginHorizontal();
            {
                _saveString = GUILayout.TextArea(_saveString, GUILayout.Width(100), GUILayout.Height(48));

                if (GUILayout.Button("Save String", GUILayout.Height(48)))
                {
                    fgStorage.persistent.Set("saveString", _saveString, true);
                }
            }
            GUILayout.EndHorizontal();

            // The loaded value only refreshes when this button is pressed, not when a new string
            // is saved.
            if (GUILayout.Button("Get saved string: " + _loadedString, GUILayout.Height(48)))
            {
                if (fgStorage.persistent.Has("saveString"))
                {
                    _loadedString = fgStorage.persistent.GetString("saveString");
                }
                else
                {
                    _loadedString = "Nothing to load!";
                }
            }

            if (GUILayout.Button("Clear storage", GUILayout.Height(48)))
            {
                fgStorage.persistent.Delete();

                // Resets both fields to their initial values so the display matches the emptied
                // storage.
                _saveString = "Change me!";
                _loadedString = string.Empty;
            }
        }
        GUILayout.EndScrollView();
    }
}
