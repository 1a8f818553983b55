/*
 * Forwards the name of each 2D collider that enters this object's trigger to the listeners of a
 * string UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
  public class EventOnTriggerEnter2D : MonoBehaviour
  {
    public MyStringEvent OnTrigEnter;

    private void OnTriggerEnter2D(Collider2D c2d)
    {
      OnTrigEnter.Invoke(c2d.name);
    }

    [System.Serializable]
    public class MyStringEvent : UnityEvent<string>
    {
    }
  }
}
