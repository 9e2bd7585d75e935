namespace VelriFen.Globals
{
    /// <summary>
    /// Font cache that CusStrResourceCulture clears on a language switch. This tree keeps no bitmap
    /// font families, so there is nothing to clear.
    /// </summary>
    public static class FontFamilyMySystem
    {
        public static void ClearBmpFontFamily()
        {
        }

        public static void ClearBmpFontFamily_Conv()
        {
        }
    }
}
