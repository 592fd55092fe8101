// Stand-in for the Unity player's main loop and its user input: runs frames and plays the user's actions, one a line (wait, click, hold, drag, toggle, type, slide, select, key, keydown, keyup, mouse, web, call, robot, tree, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class FrameLoop
    {
        // Steps of a drag, a frame apart.
        private const int kDragSteps = 5;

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
                    case "hold":
                        Hold(rest);
                        break;
                    case "drag":
                        Drag(rest);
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
                        Key(rest, Engine.PressKey);
                        break;
                    case "keydown":
                        Key(rest, key => Input.Hold(key, true));
                        break;
                    case "keyup":
                        Key(rest, key => Input.Hold(key, false));
                        break;
                    case "mouse":
                        Mouse(rest);
                        break;
                    case "web":
                        Web(rest);
                        break;
                    case "call":
                        Call(rest);
                        break;
                    case "robot":
                        Robot(rest);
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
            Release(target, Press(target, eventData), eventData);
        }

        // Pointer down, SECONDS of frames, pointer up.
        private void Hold(string argument)
        {
            string path;
            string word = LastWord(argument, out path);
            float seconds;
            if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
            {
                Error("hold needs a number of seconds, got '" + word + "'");
                return;
            }
            GameObject target = FindActive(path);
            if (target == null)
            {
                return;
            }
            PointerEventData eventData = NewPointer(target);
            GameObject pressed = Press(target, eventData);
            Engine.Wait(seconds);
            Release(target, pressed, eventData);
        }

        // Pointer down, the pointer moves by DX, DY in a few steps a frame apart, end of the drag, pointer up.
        private void Drag(string argument)
        {
            string rest;
            string dy = LastWord(argument, out rest);
            string path;
            string dx = LastWord(rest, out path);
            float x;
            float y;
            if (!float.TryParse(dx, NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(dy, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                Error("drag needs DX and DY, got '" + dx + " " + dy + "'");
                return;
            }
            GameObject target = FindActive(path);
            if (target == null)
            {
                return;
            }
            PointerEventData eventData = NewPointer(target);
            // Unlike Unity's input module, the drag gets no OnInitializePotentialDrag or
            // OnBeginDrag and no drag threshold, so OnDrag starts with the first step whatever DX
            // and DY are.
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
            GameObject dragged = GetEventHandler<IDragHandler>(target);
            eventData.delta = new Vector2(x / kDragSteps, y / kDragSteps);
            for (int step = 0; step < kDragSteps && dragged != null; step++)
            {
                Engine.RunFrame();
                eventData.position += eventData.delta;
                Execute<IDragHandler>(dragged, handler => handler.OnDrag(eventData));
            }
            // Unity sends OnPointerUp first, then OnDrop to the object under the pointer, then
            // OnEndDrag; here OnEndDrag comes first and no OnDrop is sent.
            if (dragged != null)
            {
                Execute<IEndDragHandler>(dragged, handler => handler.OnEndDrag(eventData));
            }
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(eventData));
            }
        }

        // As Unity's input module does: the press goes to the nearest object up the hierarchy that takes it.
        private static GameObject Press(GameObject target, PointerEventData eventData)
        {
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
            if (pressed == null)
            {
                pressed = GetEventHandler<IPointerClickHandler>(target);
            }
            return pressed;
        }

        // The release goes to the pressed object, and the click when that object is also the one that takes clicks.
        private static void Release(GameObject target, GameObject pressed, PointerEventData eventData)
        {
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
                // The value is set straight on the toggle and no pointer events are sent, whereas
                // a Unity user changes it with a click that reaches OnPointerClick.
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

        // The user presses the handle, drags it to the value, holds it there for a frame and lets go.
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
            // In Unity the slider takes its value from the pointer position in OnPointerDown and
            // OnDrag; here the pointer never moves, the value is set directly, and no OnBeginDrag
            // is sent.
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
            slider.value = value;
            Execute<IDragHandler>(target, handler => handler.OnDrag(eventData));
            Engine.RunFrame();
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
            // The option is set directly, whereas a Unity user opens the list with a click and
            // picks an item, which sends pointer events.
            dropdown.value = index;
        }

        // `key` presses the key for one frame; `keydown` holds it (or the mouse button Mouse0/Mouse1) until `keyup`.
        private void Key(string argument, Action<KeyCode> play)
        {
            KeyCode key;
            if (!Enum.TryParse(argument, true, out key))
            {
                Error("unknown key '" + argument + "'");
                return;
            }
            play(key);
        }

        // The mouse moves by DX, DY in the next frame.
        private void Mouse(string argument)
        {
            string dx;
            string dy = LastWord(argument, out dx);
            float x;
            float y;
            if (!float.TryParse(dx, NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(dy, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                Error("mouse needs DX and DY, got '" + argument + "'");
                return;
            }
            Input.MoveMouse(x, y);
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

        // Plays a persistent listener: the public method of a component of the object, with no argument or one
        // of the kinds a persistent call takes (int, float, bool, string, an enum member's name).
        private void Call(string argument)
        {
            string rest;
            string path = SplitPath(argument, out rest);
            int space = rest.IndexOf(' ');
            string member = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? null : rest.Substring(space + 1);
            int dot = member.LastIndexOf('.');
            if (dot <= 0)
            {
                Error("call needs Type.Method, got '" + member + "'");
                return;
            }
            GameObject target = FindActive(path);
            if (target == null)
            {
                return;
            }
            string typeName = member.Substring(0, dot);
            string methodName = member.Substring(dot + 1);
            Component component = null;
            foreach (Component candidate in target.GetComponents<Component>())
            {
                if (candidate.GetType().Name == typeName || candidate.GetType().FullName == typeName)
                {
                    component = candidate;
                    break;
                }
            }
            if (component == null)
            {
                Error("'" + path + "' has no " + typeName);
                return;
            }
            foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                object[] arguments;
                if (method.Name == methodName && TryArguments(method.GetParameters(), text, out arguments))
                {
                    try
                    {
                        method.Invoke(component, arguments);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
            Error(typeName + " has no public method " + methodName + (text == null ? " without an argument" : " taking '" + text + "'"));
        }

        private static bool TryArguments(ParameterInfo[] parameters, string text, out object[] arguments)
        {
            arguments = new object[parameters.Length];
            if (text == null || parameters.Length != 1)
            {
                return text == null && parameters.Length == 0;
            }
            // Unity's persistent calls can also pass a UnityEngine.Object argument, which this
            // never builds, so such a method is reported as missing.
            Type type = parameters[0].ParameterType;
            if (type == typeof(string))
            {
                arguments[0] = text;
                return true;
            }
            if (type.IsEnum)
            {
                if (!Enum.IsDefined(type, text))
                {
                    return false;
                }
                arguments[0] = Enum.Parse(type, text);
                return true;
            }
            int integer;
            float number;
            bool flag;
            if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
            {
                arguments[0] = integer;
                return true;
            }
            if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                arguments[0] = number;
                return true;
            }
            if (type == typeof(bool) && bool.TryParse(text, out flag))
            {
                arguments[0] = flag;
                return true;
            }
            return false;
        }

        // The robot stand-in takes VALUE (its stored JSON) as its own value of the BRIRERELKeys member KEY and
        // tells the key's listeners; `robot activate` sends the robot's activation request.
        private void Robot(string argument)
        {
            if (argument == "activate")
            {
                StandInRobotRequestActivation();
                return;
            }
            int space = argument.IndexOf(' ');
            string name = space < 0 ? argument : argument.Substring(0, space);
            string value = space < 0 ? string.Empty : argument.Substring(space + 1);
            Type keys = PrefabContent.FindLoadedType("BRIREREL.BRIRERELKeys");
            FieldInfo key = keys == null ? null : keys.GetField(name, BindingFlags.Public | BindingFlags.Static);
            uint code = key == null ? 0u : (uint)PrefabContent.FindLoadedType("BRIREREL.BRIRERELKeyHelper").GetMethod("GetKeyValueByKey").Invoke(null, new object[] { key.GetValue(null) });
            if (code == 0u)
            {
                Error("the robot has no key '" + name + "'");
                return;
            }
            StandInRobotReportValue(code, value);
        }

        // Entry points of the robot stand-in (stubs/native/unitybridge.c) that only the stand-in's user has.
        [DllImport("unitybridge")]
        private static extern void StandInRobotReportValue(uint key, string value);

        [DllImport("unitybridge")]
        private static extern void StandInRobotRequestActivation();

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
                WebViewObject webView = component as WebViewObject;
                if (webView != null)
                {
                    // What the app sent the page since a tree last showed it, a line each.
                    foreach (string script in webView.TakeUnshownScripts())
                    {
                        line.AppendLine().Append(' ', depth * 2 + 2).Append("sent: ").Append(script);
                    }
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
            // Only the pointer id, button, positions and delta are filled. Unity's input module
            // also sets pointerPress, pointerDrag, the raycast results and the click count before
            // handlers see the event, so a handler that reads those finds them unset here.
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
            // Unlike Unity's ExecuteEvents, this does not check whether the object itself is
            // active. A handler component that is not a Behaviour still takes the event when its
            // object is inactive.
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
