/*
 * Lists everything the package offers the host under a single group title. It builds one flat
 * array holding file importers, exporters, shader-based modifiers and an image-information
 * command, grouped only by the comments inside it.
 */
using System; using Obj = System.Object;

using NORDENEX;

namespace MainPlugin
{
    public class MainPlugin : PluginPackage
    {
        override public String GroupTitle {get {return "NORDENEX Default";}}

        /// <summary>
        /// The getter builds a new array with new instances on every read, so callers that read it
        /// twice get separate objects.
        /// </summary>
        override public Obj[] Objects {get{
            // PNG, CSV2, TGA, JPG and GIF are constructed once in the import group and again in
            // the export group, as distinct instances. BMP uses separate import and export
            // classes, and RawExport appears only among the exports.
            return new Obj[] {
                // import
                new NORDENEX.IO.PNG(), 
                new NORDENEX.IO.BMPImport(),
                new NORDENEX.IO.CSV2(),
                new NORDENEX.IO.TGA(),
                new NORDENEX.IO.JPG(),
                new NORDENEX.IO.GIF(),

                // export
                new NORDENEX.IO.PNG(), 
                new NORDENEX.IO.BMPExport(),
                new NORDENEX.IO.CSV2(),
                new NORDENEX.IO.TGA(),
                new NORDENEX.IO.RawExport(),
                new NORDENEX.IO.JPG(),
                new NORDENEX.IO.GIF(),

                // gpu mods
                new NORDENEX.Modifiers.Brightness(),
                new NORDENEX.Modifiers.Contrast(),
                new NORDENEX.Modifiers.Grayscale(),
                new NORDENEX.Modifiers.Sepia(),
                new NORDENEX.Modifiers.BrightnessContrast(),
                new NORDENEX.Modifiers.HSV(),
                new NORDENEX.Modifiers.AspirinCoalescenceExample(),
                new NORDENEX.Modifiers.Sepia2(),
                new NORDENEX.Modifiers.Resample(),
                new NORDENEX.Modifiers.Canvas(),
                new NORDENEX.Modifiers.Grid(),
                new NORDENEX.Modifiers.BrightnessThreshold(),
                new NORDENEX.Modifiers.Pixelate(),
                new NORDENEX.Modifiers.Pixelate2(),
                new NORDENEX.Modifiers.BumpToNorm(),
                new NORDENEX.Modifiers.SwapRGBA(),
                new NORDENEX.Modifiers.Shift(),
                new NORDENEX.Modifiers.Posterize(),
                new NORDENEX.Modifiers.SimpleBlur(),
                new NORDENEX.Modifiers.HueRangeToGrayscale(),
                new NORDENEX.Modifiers.Clear(),  
                new NORDENEX.Modifiers.BinaryAlphaTolerance(),
                new GPUMods.OutlookGradient1(),

                // info
                new NORDENEX.Info.AlphaCount(),
                            }; } }
    }  
}
