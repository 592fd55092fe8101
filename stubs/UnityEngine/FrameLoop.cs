// Stand-in for the Unity player's main loop and its user input: runs frames and plays the user's actions, one a line (wait, click, toggle, type, slide, select, key, web, tree, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class FrameLoop
    {
        private readonly TextWriter mOutput;

        public FrameLoop(TextWriter output)
        {
            mOutput = output;
        }

        // Plays actions until `quit` or the end of the input.
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!Execute(line))
                {
                    return;
                }
            }
        }

        // Plays one action and runs at least one frame after it; false when the action is `quit`.
        // Blank lines, lines starting with '#' and `tree` change nothing and run no frame.
        public bool Execute(string action)
        {
            string line = action == null ? string.Empty : action.Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                return true;
            }
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "quit":
                        return false;
                    case "tree":
                        Tree(rest);
                        return true;
                    case "wait":
                        Wait(rest);
                        return true;
                    case "click":
                        Click(rest);
                        break;
                    case "toggle":
                        Toggle(rest);
                        break;
                    case "type":
                        Type(rest);
                        break;
                    case "slide":
                        Slide(rest);
                        break;
                    case "select":
                        Select(rest);
                        break;
                    case "key":
                        Key(rest);
                        break;
                    case "web":
                        Web(rest);
                        break;
                    default:
                        Error("unknown action '" + verb + "'");
                        break;
                }
            }
            catch (Exception e)
            {
                Error(verb + " failed: " + e.Message);
            }
            Engine.RunFrame();
            return true;
        }

        private void Wait(string argument)
        {
            float seconds;
            if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
            {
                Error("wait needs a number of seconds, got '" + argument + "'");
                Engine.RunFrame();
                return;
            }
            float end = Time.realtimeSinceStartup + seconds;
            Engine.RunFrame();
            if (Time.realtimeSinceStartup < end)
            {
                Engine.Wait(end - Time.realtimeSinceStartup);
            }
        }

        private void Click(string path)
        {
            GameObject target = FindActive(path);
            if (target == null)
            {
                return;
            }
            PointerEventData eventData = NewPointer(target);
            // As Unity's input module does: the press goes to the nearest object up the hierarchy that takes it,
            // the release to that object, and the click when that object is also the one that takes clicks.
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
            if (pressed == null)
            {
                pressed = GetEventHandler<IPointerClickHandler>(target);
            }
            if (pressed == null)
            {
                return;
            }
            Execute<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(eventData));
            if (pressed == GetEventHandler<IPointerClickHandler>(target))
            {
                Execute<IPointerClickHandler>(pressed, handler => handler.OnPointerClick(eventData));
            }
        }

        private void Toggle(string argument)
        {
            string path;
            string state = LastWord(argument, out path);
            if (state != "on" && state != "off")
            {
                Error("toggle needs on or off, got '" + state + "'");
                return;
            }
            UI.Toggle toggle = FindControl<UI.Toggle>(path);
            if (toggle != null)
            {
                toggle.isOn = state == "on";
            }
        }

        private void Type(string argument)
        {
            string text;
            string path = SplitPath(argument, out text);
            InputField field = FindControl<InputField>(path);
            if (field != null)
            {
                field.Type(text);
            }
        }

        // The user presses the handle, drags it to the value and lets go.
        private void Slide(string argument)
        {
            string path;
            string word = LastWord(argument, out path);
            float value;
            if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                Error("slide needs a value, got '" + word + "'");
                return;
            }
            Slider slider = FindControl<Slider>(path);
            if (slider == null)
            {
                return;
            }
            GameObject target = slider.gameObject;
            PointerEventData eventData = NewPointer(target);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
            slider.value = value;
            Execute<IDragHandler>(target, handler => handler.OnDrag(eventData));
            Execute<IEndDragHandler>(target, handler => handler.OnEndDrag(eventData));
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(eventData));
            }
        }

        private void Select(string argument)
        {
            string path;
            string word = LastWord(argument, out path);
            int index;
            if (!int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                Error("select needs an option index, got '" + word + "'");
                return;
            }
            Dropdown dropdown = FindControl<Dropdown>(path);
            if (dropdown == null)
            {
                return;
            }
            if (index < 0 || index >= dropdown.options.Count)
            {
                Error(path + " has no option " + index + " (" + dropdown.options.Count + " options)");
                return;
            }
            dropdown.value = index;
        }

        private void Key(string argument)
        {
            KeyCode key;
            if (!Enum.TryParse(argument, true, out key))
            {
                Error("unknown key '" + argument + "'");
                return;
            }
            Engine.PressKey(key);
        }

        private void Web(string argument)
        {
            string message;
            string path = SplitPath(argument, out message);
            GameObject target = FindActive(path);
            if (target == null)
            {
                return;
            }
            WebViewObject webView = target.GetComponent<WebViewObject>();
            if (webView == null)
            {
                Error(path + " shows no web page");
                return;
            }
            webView.CallFromJS(message);
        }

        private void Tree(string path)
        {
            if (path.Length == 0)
            {
                foreach (GameObject root in Engine.Roots)
                {
                    if (root.activeInHierarchy)
                    {
                        Print(root, 0);
                    }
                }
                return;
            }
            GameObject target = FindActive(path);
            if (target != null)
            {
                Print(target, 0);
            }
        }

        private void Print(GameObject gameObject, int depth)
        {
            StringBuilder line = new StringBuilder();
            line.Append(' ', depth * 2).Append(gameObject.name);
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                {
                    continue;
                }
                string shown = component.Describe();
                if (shown != null)
                {
                    line.Append(" [").Append(shown).Append(']');
                }
            }
            mOutput.WriteLine(line.ToString());
            foreach (Transform child in gameObject.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Print(child.gameObject, depth + 1);
                }
            }
        }

        private GameObject FindActive(string path)
        {
            GameObject target = Engine.FindPath(path);
            if (target == null)
            {
                Error("no object at '" + path + "'");
                return null;
            }
            if (!target.activeInHierarchy)
            {
                Error("'" + path + "' is not active");
                return null;
            }
            return target;
        }

        // A control the user can work: on an active object, enabled and interactable.
        private T FindControl<T>(string path) where T : Selectable
        {
            GameObject target = FindActive(path);
            if (target == null)
            {
                return null;
            }
            T control = target.GetComponent<T>();
            if (control == null)
            {
                Error("'" + path + "' has no " + typeof(T).Name);
                return null;
            }
            if (!control.IsActive() || !control.IsInteractable())
            {
                Error("'" + path + "' is not interactable");
                return null;
            }
            return control;
        }

        private static PointerEventData NewPointer(GameObject target)
        {
            Vector2 position = target.transform.position;
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.pointerId = -1;
            eventData.button = PointerEventData.InputButton.Left;
            eventData.position = position;
            eventData.pressPosition = position;
            eventData.delta = Vector2.zero;
            return eventData;
        }

        // Components of the object that take the event: scripts only when enabled on an active object.
        private static List<T> Handlers<T>(GameObject target) where T : class
        {
            List<T> handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                T handler = component as T;
                if (handler == null)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handlers.Add(handler);
            }
            return handlers;
        }

        // Runs the event on each handler of the object; an exception in one is logged and the others still run, as in Unity.
        private static bool Execute<T>(GameObject target, Action<T> call) where T : class
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> call) where T : class
        {
            GameObject handlerObject = GetEventHandler<T>(target);
            if (handlerObject != null)
            {
                Execute(handlerObject, call);
            }
            return handlerObject;
        }

        private static GameObject GetEventHandler<T>(GameObject target) where T : class
        {
            for (Transform current = target.transform; current != null; current = current.parent)
            {
                if (Handlers<T>(current.gameObject).Count > 0)
                {
                    return current.gameObject;
                }
            }
            return null;
        }

        // Paths may hold spaces ("Scroll View"), so the path is the longest leading part that names an object; the rest is the text.
        private static string SplitPath(string text, out string rest)
        {
            int end = -1;
            for (int i = 0; i <= text.Length; i++)
            {
                if ((i == text.Length || text[i] == ' ') && i > 0 && Engine.FindPath(text.Substring(0, i)) != null)
                {
                    end = i;
                }
            }
            if (end < 0)
            {
                end = text.IndexOf(' ');
                if (end < 0)
                {
                    end = text.Length;
                }
            }
            rest = end < text.Length ? text.Substring(end + 1) : string.Empty;
            return text.Substring(0, end);
        }

        private static string LastWord(string text, out string before)
        {
            int space = text.LastIndexOf(' ');
            if (space < 0)
            {
                before = string.Empty;
                return text;
            }
            before = text.Substring(0, space).Trim();
            return text.Substring(space + 1);
        }

        private void Error(string message)
        {
            mOutput.WriteLine("error: " + message);
        }
    }
}
