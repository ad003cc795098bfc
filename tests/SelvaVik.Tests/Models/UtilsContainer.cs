/*
 * Builds a Ninject kernel holding the library's utility registrations plus a colour parser loaded
 * from a fixed three-colour XML, and installs it as the global XLabs Resolver. Each call makes a
 * new kernel, so tests get fresh objects but also replace the shared resolver, which is why the
 * using classes sit in the "Resolver" collection.
 */
using System.IO;
using System.Text;
using Bellalix.Utils;
using Bellalix.Utils.Tools;
using Ninject;
using XLabs.Ioc;
using XLabs.Ioc.Ninject;

namespace SelvaVik.Tests.Models
{
    /// <summary>
    /// Adds nothing to the base; it only gives the tests a registration manager to call SetUp on.
    /// </summary>
    public class UtilsRegistration : UtilsRegistrationManagerBase
    {
    }

    public static class UtilsContainer
    {
        /// <summary>
        /// Mivalor comes first, and the colour tests rely on that: it is the fallback for unknown
        /// names and hex values.
        /// </summary>
        public const string Colors = "<?xml version=\"1.0\" encoding=\"utf-8\"?><resources>"
            + "<color name=\"Mivalor\">#E4002B</color><color name=\"Blue\">#4A90E2</color><color name=\"Black\">#000000</color></resources>";

        public static StandardKernel Start()
        {
            var kernel = new StandardKernel();
            // The resolver is swapped before registration, so anything resolved through the static
            // Resolver finds this kernel.
            Resolver.ResetResolver(new NinjectContainer(kernel).GetResolver());
            new UtilsRegistration().SetUp(kernel);
            // Without this SetUp the parser answers "no_color", so every kernel handed out is
            // already loaded.
            kernel.Get<IParseXmlColor>().SetUp(new MemoryStream(Encoding.UTF8.GetBytes(Colors)));
            return kernel;
        }
    }
}
