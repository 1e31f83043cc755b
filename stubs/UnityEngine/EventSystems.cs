// Stand-in for Unity's UnityEngine.EventSystems (not the engine): the selected object the host sets on a click.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static EventSystem _current;

        public static EventSystem current { get { return _current ?? (_current = new EventSystem()); } }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}
