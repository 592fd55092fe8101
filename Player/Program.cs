using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Plays Unity's part: puts the first scene's objects in place (the UI canvas the views open on and
    /// the root that carries LogicState), then runs frames, taking the user's actions one a line from
    /// standard input. Ends on `quit`, at the end of the input, or when the app quits itself.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            new GameObject("UIViewRoot").AddComponent<UI.UIViewRoot>();
            new GameObject("LogicRoot").AddComponent<LOGIC.LogicState>();

            FrameLoop frameLoop = new FrameLoop(Console.Out);
            string line;
            while (!Application.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                if (!frameLoop.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
