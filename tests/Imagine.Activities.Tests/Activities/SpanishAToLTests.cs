/*
 * Smoke tests launch each of these Spanish activities by name through ProgramRun.AssertStarts, and
 * one further test checks how a CuentameUnCuento page converts to book XML. Every start test
 * passes the activity name, the value 1 and the same Spanish query suffix, so they differ only in
 * the name. The tests share no state, so each can run alone or in any order. A new activity in
 * this range takes one more fact of the same shape, kept in the alphabetical order the file
 * follows.
 */
using System.Collections.Generic;
using Imagine.Activities.CuentameUnCuento;
using Imagine.Activities.Tests.Start;
using QuaviTix.DynamicDataPOCOs;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The Spanish activities A to L start from their launch URLs in the Spanish product: the
    /// launcher saves the product and the menu language as preferences, so the learner's two
    /// languages are Spanish and the Spanish audio of each activity's media set is found.
    /// </summary>
    public class SpanishAToLTests
    {
        /// <summary>
        /// These are two query parameters, each led by '&amp;', so the text can follow parameters
        /// already present in a launch URL; ProductFeature and MenuModeStudentL1 are both set to
        /// Spanish.
        /// </summary>
        internal const string Spanish = "&ProductFeature=Spanish&MenuModeStudentL1=Spanish";

        /// <summary>
        /// There is one fact per activity, so a start that fails is reported under that activity's
        /// own test name.
        /// </summary>
        [Fact]
        public void AClasificarPracticaStarts()
        {
            ProgramRun.AssertStarts("AClasificarPractica", 1, Spanish);
        }

        [Fact]
        public void AConjugarIntroduccionStarts()
        {
            ProgramRun.AssertStarts("AConjugarIntroduccion", 1, Spanish);
        }

        [Fact]
        public void ALeerStarts()
        {
            ProgramRun.AssertStarts("ALeer", 1, Spanish);
        }

        [Fact]
        public void AnotandoPalabrasFrecuentesStarts()
        {
            ProgramRun.AssertStarts("AnotandoPalabrasFrecuentes", 1, Spanish);
        }

        [Fact]
        public void CancionesStarts()
        {
            ProgramRun.AssertStarts("Canciones", 1, Spanish);
        }

        [Fact]
        public void CognadosIntroduccionStarts()
        {
            ProgramRun.AssertStarts("CognadosIntroduccion", 1, Spanish);
        }

        [Fact]
        public void CognadosPracticaStarts()
        {
            ProgramRun.AssertStarts("CognadosPractica", 1, Spanish);
        }

        [Fact]
        public void CombinacionDeSilabasIntroduccionStarts()
        {
            ProgramRun.AssertStarts("CombinacionDeSilabasIntroduccion", 1, Spanish);
        }

        [Fact]
        public void CombinacionDeSilabasPracticaStarts()
        {
            ProgramRun.AssertStarts("CombinacionDeSilabasPractica", 1, Spanish);
        }

        [Fact]
        public void CombinacionDeSonidosIntroduccionStarts()
        {
            ProgramRun.AssertStarts("CombinacionDeSonidosIntroduccion", 1, Spanish);
        }

        [Fact]
        public void CombinacionDeSonidosPracticaStarts()
        {
            ProgramRun.AssertStarts("CombinacionDeSonidosPractica", 1, Spanish);
        }

        [Fact]
        public void ComprendiendoLaLecturaStarts()
        {
            ProgramRun.AssertStarts("ComprendiendoLaLectura", 1, Spanish);
        }

        [Fact]
        public void ConectandoLaLecturaStarts()
        {
            ProgramRun.AssertStarts("ConectandoLaLectura", 1, Spanish);
        }

        [Fact]
        public void CuentameUnCuentoStarts()
        {
            ProgramRun.AssertStarts("CuentameUnCuento", 1, Spanish);
        }

        [Fact]
        public void CuentameUnCuentoPageWithTwoTextBoxesAndNoWidthsConverts()
        {
            // Only Pages is filled; every other member of the data keeps whatever its constructor
            // gives it.
            var data = new CuentameUnCuentoData();
            // The page sets TextBoxes and nothing else, so neither box has a width; "Hola" is the
            // first box and "Adios" the second.
            data.Pages.Add(new CuentameUnCuentoData.Page { TextBoxes = new List<string> { "Hola", "Adios" } });

            // The converter is asked for page 1, and the page added above is the only one.
            var page = new CuentameUnCuentoDataConverter().GetXMLBookData(data, 1);

            // This is a substring match on the returned XML. The second box, numbered 2, must be
            // at location 0, 0 and get width 200 when no widths were set. Whatever follows the
            // width element does not affect the check.
            Assert.Contains("<box number=\"2\"><location>0, 0</location><width>200</width>", page);
        }

        [Fact]
        public void CuentaSilabasStarts()
        {
            ProgramRun.AssertStarts("CuentaSilabas", 1, Spanish);
        }

        [Fact]
        public void FiccionYNoFiccionIntroduccionStarts()
        {
            ProgramRun.AssertStarts("FiccionYNoFiccionIntroduccion", 1, Spanish);
        }

        [Fact]
        public void FiccionYNoFiccionPracticaStarts()
        {
            ProgramRun.AssertStarts("FiccionYNoFiccionPractica", 1, Spanish);
        }

        [Fact]
        public void FiccionYNoFiccionPruebaStarts()
        {
            ProgramRun.AssertStarts("FiccionYNoFiccionPrueba", 1, Spanish);
        }

        [Fact]
        public void FrasesDeLugarIntroduccionStarts()
        {
            ProgramRun.AssertStarts("FrasesDeLugarIntroduccion", 1, Spanish);
        }

        [Fact]
        public void FrasesDeLugarPracticaStarts()
        {
            ProgramRun.AssertStarts("FrasesDeLugarPractica", 1, Spanish);
        }

        [Fact]
        public void FrasesDeLugarPruebaStarts()
        {
            ProgramRun.AssertStarts("FrasesDeLugarPrueba", 1, Spanish);
        }

        [Fact]
        public void GrabasilabasStarts()
        {
            ProgramRun.AssertStarts("Grabasilabas", 1, Spanish);
        }

        [Fact]
        public void JuegoDePalabrasStarts()
        {
            ProgramRun.AssertStarts("JuegoDePalabras", 1, Spanish);
        }

        [Fact]
        public void LetrasYColoresStarts()
        {
            ProgramRun.AssertStarts("LetrasYColores", 1, Spanish);
        }

        [Fact]
        public void LluviaDePalabrasStarts()
        {
            ProgramRun.AssertStarts("LluviaDePalabras", 1, Spanish);
        }
    }
}
