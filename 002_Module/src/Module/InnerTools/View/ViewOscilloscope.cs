/*
 * Draws scrolling line plots on request. Events with ID ITEventID_Oscillosco carry a name and a
 * value. Each new name gets its own clone of a template UILineRenderer and an Oscilloscope that
 * keeps a sliding window of points, and every value shifts the existing points left by one step
 * and appends the new one at the right edge.
 */
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Module.InnerTools.View
{
    public class ViewOscilloscope : U3DSingleton<ViewOscilloscope>
    {
        /// <summary>
        /// Keeps one plot's points in the local units of its line's rect. The size is captured once
        /// in the constructor, so later resizing is not reflected.
        /// </summary>
        private class Oscilloscope
        {
            public int _MaxNum = 0;
            public List<Vector2> _Points = new List<Vector2>();
            public UILineRenderer _Line;
            Vector2 _Size;
            public Oscilloscope(UILineRenderer line, Color col, int maxnum)
            {
                _Line = line;
                _Line.color = col;
                _Size.x = _Line.rectTransform.rect.width;
                _Size.y = _Line.rectTransform.rect.height;
                _MaxNum = maxnum;
            }

            public void PushValue(float value)
            {
                for (int i = 0; i < _Points.Count; i++)
                {
                    // The step is width divided by _MaxNum. With a width of 200 and _MaxNum of 4,
                    // four pushes leave points at 50, 100, 150 and 200; a fifth shifts them to 0
                    // through 150, adds 200, and the count of 5 drops the point at 0.
                    float xv = _Points[i].x - _Size.x / _MaxNum;
                    float yv = _Points[i].y;
                    _Points[i] = new Vector2(xv, yv);
                }
                // Adding half the height puts a value of 0 on the vertical middle; values are in
                // rect units and are not scaled.
                _Points.Add(new Vector2(_Size.x, (value + _Size.y * 0.5f)));
                if (_Points.Count > _MaxNum)
                {
                    _Points.RemoveAt(0);
                }
                _Line.Points = _Points.ToArray();
            }
        }
        private Dictionary<string, Oscilloscope> m_Oscilloscopes = new Dictionary<string, Oscilloscope>();

        private void Awake()
        {
            EventMachine.Register(InnerToolsEventID.ITEventID_Oscillosco, OnShowOscilloscope);
        }
        private void OnDestroy()
        {
            EventMachine.Unregister(InnerToolsEventID.ITEventID_Oscillosco, OnShowOscilloscope);
        }

        private void OnShowOscilloscope(params object[] args)
        {
            // The arguments are name, value, an optional maxnum, then an optional Color. Unboxing
            // needs exact types, so value must be a boxed float and maxnum a boxed int. Any other
            // argument count is ignored.
            switch (args.Length)
            {
                case 2:
                    ShowOscilloscope((string)args[0], (float)args[1], Color.blue, 512);
                    break;
                case 3:
                    ShowOscilloscope((string)args[0], (float)args[1], Color.blue, (int)args[2]);
                    break;
                case 4:
                    ShowOscilloscope((string)args[0], (float)args[1], (Color)args[3], (int)args[2]);
                    break;
                default:
                    break;
            }
        }

        private void ShowOscilloscope(string name, float value, Color col, int maxnum)
        {
            if (!m_Oscilloscopes.ContainsKey(name))
            {
                // Color and maxnum apply only when a name is first seen; later calls with other
                // values keep the original ones.
                m_Oscilloscopes[name] = new Oscilloscope(CreateOscilloscope(name), col, maxnum);
            }
            m_Oscilloscopes[name].PushValue(value);
        }

        private UILineRenderer CreateOscilloscope(string name)
        {
            // The template is cloned under its own parent, activated, and named after the plot.
            Transform tar = transform.Find("Container/DrawLine");
            GameObject obj = Instantiate(tar.gameObject, tar.parent);
            obj.name = name;
            obj.SetActive(true);
            return obj.GetComponent<UILineRenderer>();
        }
    }
}
