/*
 * Reads rows or columns of recognized markers as text. Each TextIndentify overload sorts the
 * caller's list in place by X for Horizon or by Y for Vertical. It then chains each unvisited
 * rectangle to later ones that line up in position and distance, and turns every chain of two or
 * more into a string through ParseToChar. The overload for the advanced rectangle type also skips
 * markers whose Roll exceeds limitAngle × 100.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BRIREREL
{
	public static class BRIRERELVisionMarkerTool
	{
		public enum IdentifyType
		{
			Vertical,
			Horizon
		}

		public static List<string> TextIndentify(List<BRIRERELVisionRect> rects, IdentifyType type, float limitAngle = 10, float limitOffset = 0.2f)
		{
			// Exchange sort that reorders the caller's own list: after pass i, slot i holds the
			// smallest remaining X, or Y for Vertical.
			for (int i = 0; i < rects.Count; i++)
			{
				for (int j = i + 1; j < rects.Count; j++)
				{
					if ((rects[i].X > rects[j].X && type == IdentifyType.Horizon) || (rects[i].Y > rects[j].Y && type == IdentifyType.Vertical))
					{
						BRIRERELVisionRect temp = rects[i];
						rects[i] = rects[j];
						rects[j] = temp;
					}
				}
			}

			List<string> resultList = new List<string>();
			List<BRIRERELVisionRect> temp1 = new List<BRIRERELVisionRect>();
			// visited stops a rectangle from starting a second chain or joining one.
			List<BRIRERELVisionRect> visited = new List<BRIRERELVisionRect>();

			for (int i = 0; i < rects.Count; i++)
			{
				BRIRERELVisionRect rect_prev = rects[i];
				if (visited.Contains(rect_prev))
				{
					continue;
				}
				temp1.Add(rect_prev);
				for (int j = i + 1; j < rects.Count; j++)
				{
					BRIRERELVisionRect rect_next = rects[j];
					if (visited.Contains(rect_next))
					{
						continue;
					}
					if (type == IdentifyType.Horizon)
					{
						// For Horizon the candidate must lie within Width × limitOffset of the
						// last chained rectangle in Y, and 0 to Width × (1 + limitOffset) ahead of
						// it in X. For example, Width 50 and limitOffset 0.2 allow a Y shift of up
						// to 10 and an X gap of 0 to 60.
						if (Mathf.Abs(rect_next.Y - rect_prev.Y) > rect_prev.Width * limitOffset ||
						(rect_next.X - rect_prev.X) > rect_prev.Width * (limitOffset + 1) ||
						 (rect_next.X - rect_prev.X) < 0) {
							continue;
						}
					}else if (type == IdentifyType.Vertical)
					{
						// Vertical mirrors this with Height: X must be within Height × limitOffset
						// and Y must be 0 to Height × (1 + limitOffset) ahead.
						if (Mathf.Abs(rect_next.X - rect_prev.X) > rect_prev.Height * limitOffset
						|| (rect_next.Y - rect_prev.Y) >  rect_prev.Height * (limitOffset + 1)
						|| (rect_next.Y - rect_prev.Y) < 0){
							continue;
						}
					}
					// The distance check allows Width × limitOffset × 0.1 of difference; with
					// Width 50 and limitOffset 0.2 that is 1 unit.
					if (Mathf.Abs(rect_next.GetDistance() - rect_prev.GetDistance()) > rect_prev.Width * limitOffset * 0.1f) { //距离相差10%尺寸时判断失败.
						continue;
					}
					// Each candidate is compared with the last accepted rectangle, not the first,
					// so a chain can drift gradually.
					rect_prev = rect_next;
					temp1.Add(rect_prev);
				}


				string temp2 = "";
				foreach (BRIRERELVisionRect rect in temp1)
				{
					visited.Add(rect);
					// Members are marked visited only here, so rejected candidates can still start
					// their own chain at a later i.
					temp2 += ParseToChar(rect.GetID()).ToString();
				}
				temp1.Clear();
				// A chain of one rectangle is dropped, but that rectangle stays marked visited.
				if (temp2.Length > 1)
				{
					resultList.Add(temp2);
				}
			}
			return resultList;
		}
		//按列查找和按行查找.

		public static List<string> TextIndentify(List<BRIRERELVisionRectAdvanced> rects, IdentifyType type, float limitAngle = 10, float limitOffset = 0.2f)
		{
			for (int i = 0; i < rects.Count; i++)
			{
				for (int j = i + 1; j < rects.Count; j++)
				{
					if ((rects[i].RectX > rects[j].RectX && type == IdentifyType.Horizon) || (rects[i].RectY > rects[j].RectY && type == IdentifyType.Vertical))
					{
						BRIRERELVisionRectAdvanced temp = rects[i];
						rects[i] = rects[j];
						rects[j] = temp;
					}
				}
			}

			List<string> resultList = new List<string>();
			List<BRIRERELVisionRectAdvanced> temp1 = new List<BRIRERELVisionRectAdvanced>();
			List<BRIRERELVisionRectAdvanced> visited = new List<BRIRERELVisionRectAdvanced>();

			for (int i = 0; i < rects.Count; i++)
			{
				BRIRERELVisionRectAdvanced rect_prev = rects[i];
				if (visited.Contains(rect_prev))
				{
					continue;
				}
				// With the default limitAngle of 10 the bound is 1000. A tilted start rectangle is
				// skipped without being marked visited.
				if (Mathf.Abs(rect_prev.Roll) > limitAngle * 100) {
					continue;
				}
				temp1.Add(rect_prev);
				for (int j = i + 1; j < rects.Count; j++)
				{
					BRIRERELVisionRectAdvanced rect_next = rects[j];
					if (visited.Contains(rect_next))
					{
						continue;
					}
					if (Mathf.Abs(rect_next.Roll) > limitAngle* 100)
					{
						continue;
					}
					if (type == IdentifyType.Horizon)
					{
						if (Mathf.Abs(rect_next.RectY - rect_prev.RectY) > rect_prev.RectW * limitOffset ||
						(rect_next.RectX - rect_prev.RectX) > rect_prev.RectW * (limitOffset + 1) ||
						 (rect_next.RectX - rect_prev.RectX) < 0)
						{
							continue;
						}
					}
					else if (type == IdentifyType.Vertical)
					{
						if (Mathf.Abs(rect_next.RectX - rect_prev.RectX) > rect_prev.RectH * limitOffset
						|| (rect_next.RectY - rect_prev.RectY) > rect_prev.RectH * (limitOffset + 1)
						|| (rect_next.RectY - rect_prev.RectY) < 0)
						{
							continue;
						}
					}
					if (Mathf.Abs(rect_next.Distance - rect_prev.Distance) > rect_prev.RectW * limitOffset * 0.1f)
					{ //距离相差10%尺寸时判断失败.
						continue;
					}
					rect_prev = rect_next;
					temp1.Add(rect_prev);
				}

				string temp2 = "";
				foreach (BRIRERELVisionRectAdvanced rect in temp1)
				{
					visited.Add(rect);
					temp2 += ParseToChar(rect.ID).ToString();
				}
				temp1.Clear();
				if (temp2.Length > 1)
				{
					resultList.Add(temp2);
				}
			}
			return resultList;
		}

		/// <summary>
		/// Maps a marker ID to one character: 10–19 to '0'–'9', 20–45 to 'A'–'Z' and 47 to '?'. For
		/// example 13 gives '3' and 23 gives 'D', while any other value, including 46, gives a
		/// space.
		/// </summary>
		public static char ParseToChar(int value)
		{
			char ch = ' ';
			if (value >= 10 && value < 20)
			{
				ch = (char)('0' + value - 10);
			}

			if (value >= 20 && value < 46)
			{
				ch = (char)('A' + value - 20);
			}

			if (value == 47)
			{
				ch = '?';
			}
			return ch;
		}
	}
}
