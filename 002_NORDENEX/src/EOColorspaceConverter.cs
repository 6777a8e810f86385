/*
 * Converts colours between packed 32-bit integers and HSV (hue in degrees 0 to 360, saturation and
 * value 0 to 1), and measures how far apart two hues are. The compare and BGRA entry points take
 * red from bits 16–23, green from bits 8–15 and blue from bits 0–7, ignoring the top byte. Both
 * then feed RGBtoHSV. HSVtoRGB packs channels back into the same layout and ORs in a
 * caller-supplied top byte.
 */
using System;

static class EOColorspaceConverter
{
    public static double CompareHue(uint color1, uint color2)
    {
        uint R1 = (color1 & 0x00FF0000) >> 16;
        uint G1 = (color1 & 0x0000FF00) >> 8;
        uint B1 = (color1 & 0x000000FF);

        uint R2 = (color2 & 0x00FF0000) >> 16;
        uint G2 = (color2 & 0x0000FF00) >> 8;
        uint B2 = (color2 & 0x000000FF);
        double h1 = 0.0, s1, v1;
        double h2 = 0.0, s2, v2;

        RGBtoHSV(R1, G1, B1, out h1, out s1, out v1);
        RGBtoHSV(R2, G2, B2, out h2, out s2, out v2);
        // Takes the shortest way round the hue circle, so hues 350 and 10 give min(340, 20, 700) =
        // 20. Gray colours count as hue 0.
        return Math.Min(Math.Min(Math.Abs(h1 - h2), 360.0 - h1 + h2), 360 - h2 + h1);
    }

    public static void BGRAtoHSV(uint BGRA, out double outH, out double outS, out double outV)
    {
        uint B = (byte)BGRA;
        uint G = (BGRA & 0x0000FF00) >> 8;
        uint R = (BGRA & 0x00FF0000) >> 16;
        RGBtoHSV(R, G, B, out outH, out outS, out outV);
    }

    public static void RGBtoHSV(uint R, uint G, uint B, out double outH, out double outS, out double outV)
    {
        double nr = R / 255.0;
        double ng = G / 255.0;
        double nb = B / 255.0;
        double max = Math.Max(Math.Max(nr, ng), nb);
        double min = Math.Min(Math.Min(nr, ng), nb);
        double C = max - min;
        outV = max;
        // A gray pixel (all channels equal) has no hue, so H and S are 0; this also keeps C/max
        // from dividing by zero for black.
        if (max == min)
        {
            outH = 0;
            outS = 0;
            return;
        }
        outS = C / max;
        if (max == nr)
        {
            if (ng >= nb)
            {
                outH = 60.0 * ((ng - nb) / C);
                return;
            }
            else
            {
                // Adding 360 keeps the hue non-negative when blue exceeds green. For example
                // R=255, G=0, B=128 gives 60 × (−0.502) + 360 ≈ 329.9.
                outH = 60.0 * ((ng - nb) / C) + 360.0;
                return;
            }
        }
        else if (max == ng)
        {
            outH = 60.0 * ((nb - nr) / C) + 120;
            return;
        }
        else //max == nb
        {
            outH = 60.0 * ((nr - ng) / C) + 240;
            return;
        }
    }

    public static uint HSVtoRGB(double h, double s, double v, uint highAlphaByte)
    {
        uint gray;
        if (s == 0)
        {
            //Gray scale
            gray = (uint)(v * 255.0);
            // highAlphaByte is ORed in unshifted, so it only lands in the alpha byte if it is
            // already placed there, as 0xFF000000 would be.
            return highAlphaByte | (gray << 16) | (gray << 8) | (gray << 0);
        }

        // The % 6 folds h = 360 back to sector 0. For h = 90, s = 1, v = 1: sector 1, f = 0.5, q =
        // 0.5, which gives R = 127 (0.5 × 255 truncated), G = 255, B = 0.
        double sector = Math.Floor(h / 60) % 6;
        double f = (h / 60) - Math.Floor(h / 60);
        double p = v * (1.0 - s);
        double q = v * (1.0 - f * s);
        double t = v * (1.0 - (1.0 - f) * s);
        double R, G, B;
        if (sector == 0)
        {
            //Red
            R = v; G = t; B = p;
        }
        else if (sector == 1)
        {
            //Green
            R = q; G = v; B = p;
        }
        else if (sector == 2)
        {
            R = p; G = v; B = t;
        }
        else if (sector == 3)
        {
            R = p; G = q; B = v;
        }
        else if (sector == 4)
        {
            R = t; G = p; B = v;
        }
        else
        {
            R = v; G = p; B = q;
        }
        return highAlphaByte | ((uint)(R * 255.0) << 16) | ((uint)(G * 255.0) << 8) | ((uint)(B * 255.0));
    }
}
