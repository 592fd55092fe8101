/*
 * Drives one LED through the "_TintColor" of its MeshRenderer's material; Awake takes that
 * material and remembers its starting tint. Callers can set a steady colour, blink, switch off
 * (alpha 0) or restore the original tint. Each of these stops the blink coroutine first, so at
 * most one blink runs at a time.
 */
using BRIREREL;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base.CONTROL
{
    public class VirtualLED : MonoBehaviour
    {
        public BRIRERELArmorLED LedID;
        Material _material;
        public Color color
        {
            // Reads the live tint, which alternates between the colour and transparent while
            // blinking.
            get { return _material.GetColor("_TintColor"); }
        }
        private void Awake()
        {
            _material = GetComponent<MeshRenderer>().material;
            oldColor = _material.GetColor("_TintColor");
        }
        private Color oldColor;
        IEnumerator colorCoroutine;
        public void SetLEDColor(Color color)
        {
            if (colorCoroutine != null) StopCoroutine(colorCoroutine);
            _material.SetColor("_TintColor", color);
        }
        public void SetLEDColor(ushort time, Color color)
        {
            if (colorCoroutine != null) StopCoroutine(colorCoroutine);
            colorCoroutine = StartSetLEDColor(time, color);
            StartCoroutine(colorCoroutine);
        }

        IEnumerator StartSetLEDColor(ushort time, Color color)
        {
            // time is the full blink period in milliseconds, split into an on half and an off
            // half: 500 gives 0.25 s each.
            float intervalTime = ((float)time / 1000f) / 2;
            while (true)
            {
                _material.SetColor("_TintColor", color);
                yield return new WaitForSeconds(intervalTime);
                // Alpha 0 makes the LED look off; the RGB components are above 1 but are not what
                // makes it invisible.
                _material.SetColor("_TintColor", new Color(255, 255, 255, 0));
                yield return new WaitForSeconds(intervalTime);
            }
        }

        public void SetLEDColorClose()
        {
            if (colorCoroutine != null) StopCoroutine(colorCoroutine);
            _material.SetColor("_TintColor", new Color(255, 255, 255, 0));
        }
        public void SetLEDColorReset()
        {
            if (colorCoroutine != null) StopCoroutine(colorCoroutine);
            _material.SetColor("_TintColor", oldColor);
        }
    }
}
