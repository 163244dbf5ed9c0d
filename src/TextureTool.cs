/*
 * Alpha-blends a mark image into a pixel array. The overloads cover Color, Color32, and mixed
 * Color32 with Color inputs.
 */
using UnityEngine;
using DG.Tweening;

public class TextureTool
{
    public static void PaintedMark(int width, int height, Color[] colors, int m_width, int m_height, Color[] marks)
    {
        // Marks are read backward while rows and columns also run backward, so the mark maps
        // row-major onto rows 0 to m_height-1 and the rightmost m_width columns. That is the
        // bottom-right corner when rows run bottom-up, as in Texture2D arrays. marks.Length must
        // equal m_width * m_height for this to line up, and fewer elements throws.
        int indexMark = marks.Length;
        int direImageAdd = width - m_width;
        Color color;
        for (int i = m_height - 1; i >= 0; i--)
        {
            int yAdd = i * width + direImageAdd;
            for (int j = m_width - 1; j >= 0; j--)
            {
                color = marks[--indexMark];
                // The mark's alpha is the blend factor: 0 keeps the base pixel and 1 replaces it.
                colors[yAdd + j] = Color.Lerp(colors[yAdd + j], color, color.a);
            }
        }
    }
    public static void PaintedMark(int width, int height, Color32[] colors, int m_width, int m_height, Color32[] marks)
    {
        int indexMark = marks.Length;
        int direImageAdd = width - m_width;
        Color32 color;
        for (int i = m_height - 1; i >= 0; i--)
        {
            int yAdd = i * width + direImageAdd;
            for (int j = m_width - 1; j >= 0; j--)
            {
                color = marks[--indexMark];
                // Color32 alpha runs from 0 to 255, so it is scaled down to a 0 to 1 factor. For
                // example, 128 gives about 0.5.
                colors[yAdd + j] = Color.Lerp(colors[yAdd + j], color, color.a / 255f);
            }
        }
    }
    public static void PaintedMark(int width, int height, Color32[] colors, int m_width, int m_height, Color[] marks)
    {
        int indexMark = marks.Length;
        int direImageAdd = width - m_width;
        Color32 color;
        for (int i = m_height - 1; i >= 0; i--)
        {
            int yAdd = i * width + direImageAdd;
            for (int j = m_width - 1; j >= 0; j--)
            {
                // The Color mark is converted to Color32 here, so its alpha becomes 0 to 255
                // before the same scaling.
                color = marks[--indexMark];
                colors[yAdd + j] = Color.Lerp(colors[yAdd + j], color, color.a / 255f);
            }
        }
    }
}
