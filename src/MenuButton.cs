/*
 * Sends menu-button clicks to whichever controller owns the active scene, chosen by the scene
 * name, and records presses in Level's msdownlist for other scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour
{
    void OnMouseDown()
    {
        if (!Game.GC.Instance.blockUI)
        {
            string currscene = SceneManager.GetActiveScene().name;
            // Scenes whose names contain CLT1, CLT2 or CLT3 do not use Level, so the press list is
            // touched only elsewhere.
            if (!(currscene.Contains("CLT1") || currscene.Contains("CLT2") || currscene.Contains("CLT3")))
                Game.Level.Instance.msdownlist.Add(gameObject);
        }
    }

    void OnMouseUp()
    {
        if (!Game.GC.Instance.blockUI)
        {
            string currscene = SceneManager.GetActiveScene().name;
            if (!(currscene.Contains("CLT1") || currscene.Contains("CLT2") || currscene.Contains("CLT3")))
                Game.Level.Instance.msdownlist.Remove(gameObject);
        }
    }

    void OnMouseUpAsButton()
    {            
        if (!Game.GC.Instance.blockUI)
        {
            string currscene = SceneManager.GetActiveScene().name;
            if (currscene.Contains("CLT1"))
                Game.CLevel.Instance.OnClickedMenu();
            else if (currscene.Contains("CLT2"))
                Game.CLT2.Instance.OnClickedMenu();
			else if (currscene.Contains("CLT3"))
				Game.CLT3.Instance.OnClickedMenu();
			else
			{
				// The press is cleared before the menu opens; OnMouseUp may have removed it
				// already, and List.Remove then just returns false.
				Game.Level.Instance.msdownlist.Remove(gameObject);
				Game.Level.Instance.OnClickedMenu();
			}
		}
    }
}
