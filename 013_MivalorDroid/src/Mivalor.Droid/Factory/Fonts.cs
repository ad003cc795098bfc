/*
 * Loads typefaces from the app's assets by FontType and applies them to TextViews without changing
 * the view's current bold or italic style.
 */
using System;
using Android.Graphics;
using Android.Widget;
using Mivalor.Factory;
using Java.IO;

namespace Mivalor.Droid.Factory
{
    public static class Fonts
    {
        public static Typeface Get(FontType type)
        {
            var fontName = FontFactory.GetFont(type);
            // Asset file names use underscores, so any hyphen in the name returned by FontFactory
            // is replaced before the lookup.
            fontName = fontName.Replace("-", "_");

            return Typeface.CreateFromAsset(Android.App.Application.Context.Assets, fontName);
        }

        public static void SetTextWithFontStyle(this TextView textView, FontType type, string text)
        {
            Typeface font = Fonts.Get(type);
            TypefaceStyle targetStyle = TypefaceStyle.Normal;

            // A view with no typeface yet falls back to Normal style.
            if (textView.Typeface != null) targetStyle = textView.Typeface.Style;

            textView.SetTypeface(font, targetStyle);
            textView.Text = text;
        }
    }
}
