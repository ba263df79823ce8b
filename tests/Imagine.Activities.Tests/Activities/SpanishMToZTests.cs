/*
 * Launches each Spanish activity from M to Z with dataset 1 and the shared Spanish suffix through
 * ProgramRun.AssertStarts, and adds three behaviour tests. Two of the behaviour tests drive a
 * scripted run through ProgramRun.Start, whose script waits for a logged interaction, clicks and
 * waits. They then match the run's log with a regular expression that fixes the order of events.
 * The third builds a two-letter SuperLaboratorioDeLetras dataset in memory and checks the order of
 * rounds that BuildAMonsterData hands out. Every launch relies on SpanishAToLTests.Spanish, so
 * changing that constant changes how all of these tests start.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.BuildAMonster;
using Imagine.Activities.Tests.Start;
using QuaviTix.DynamicDataPOCOs;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The Spanish activities M to Z (and the 3D SilabasRepaso and VocabularioDeLecturaPractica)
    /// start from their launch URLs in the Spanish product, with their shipped data and Spanish audio.
    /// </summary>
    public class SpanishMToZTests
    {
        // The Spanish product and menu language, as SpanishAToLTests launches them.
        private const string Spanish = SpanishAToLTests.Spanish;

        /// <summary>
        /// Each test named after an activity with the word Starts works the same way: one activity
        /// is launched by name with dataset 1 and the Spanish suffix, and ProgramRun.AssertStarts
        /// judges the start. These tests differ only in the activity name.
        /// </summary>
        [Fact]
        public void MapaDelCuentoIntroduccionStarts()
        {
            // The name is the activity's launch name, the same value the scripted tests below put
            // after activity= in their query.
            ProgramRun.AssertStarts("MapaDelCuentoIntroduccion", 1, Spanish);
        }

        [Fact]
        public void MapaDelCuentoPracticaStarts()
        {
            ProgramRun.AssertStarts("MapaDelCuentoPractica", 1, Spanish);
        }

        [Fact]
        public void NotitasEducativasStarts()
        {
            ProgramRun.AssertStarts("NotitasEducativas", 1, Spanish);
        }

        [Fact]
        public void OrdenandoLaLecturaStarts()
        {
            ProgramRun.AssertStarts("OrdenandoLaLectura", 1, Spanish);
        }

        [Fact]
        public void PalabrasCompuestasIntroduccionStarts()
        {
            ProgramRun.AssertStarts("PalabrasCompuestasIntroduccion", 1, Spanish);
        }

        [Fact]
        public void PalabrasCompuestasPracticaStarts()
        {
            ProgramRun.AssertStarts("PalabrasCompuestasPractica", 1, Spanish);
        }

        [Fact]
        public void PalabrasCompuestasPruebaStarts()
        {
            ProgramRun.AssertStarts("PalabrasCompuestasPrueba", 1, Spanish);
        }

        [Fact]
        public void PalabrasFrecuentesIntroduccionStarts()
        {
            ProgramRun.AssertStarts("PalabrasFrecuentesIntroduccion", 1, Spanish);
        }

        [Fact]
        public void PalabrasFrecuentesPracticaStarts()
        {
            ProgramRun.AssertStarts("PalabrasFrecuentesPractica", 1, Spanish);
        }

        [Fact]
        public void PalabrasYSorpresasStarts()
        {
            ProgramRun.AssertStarts("PalabrasYSorpresas", 1, Spanish);
        }

        [Fact]
        public void PreparacionParaLeerPracticaStarts()
        {
            ProgramRun.AssertStarts("PreparacionParaLeerPractica", 1, Spanish);
        }

        [Fact]
        public void PruebaDePalabrasStarts()
        {
            ProgramRun.AssertStarts("PruebaDePalabras", 1, Spanish);
        }

        [Fact]
        public void QuitandoSilabasPracticaStarts()
        {
            ProgramRun.AssertStarts("QuitandoSilabasPractica", 1, Spanish);
        }

        [Fact]
        public void QuitandoSilabasPracticaDoneWithNoChoiceLetsTheChildAnswer()
        {
            // Done (the check at 370, 539; a click counts y from the bottom) pressed before any
            // choice gives the input back, so the leftmost choice and done then answer the
            // question (6 correct, 7 wrong).
            var log = ProgramRun.Start("activity=QuitandoSilabasPractica&dataset=1" + Spanish,
                "await Going to interaction 5.0\nwait 30\nclick 380 51\nwait 30\nclick 220 170\nwait 30\nclick 380 51\nwait 60\nquit\n", 240);
            // The pattern needs the check button press, then the speaker button press, then
            // interaction 6.0 or 7.0, in that order. [\s\S]* lets any number of log lines, line
            // breaks included, sit between them, which a plain dot would not match across lines.
            // The script clicks 380 51 twice around a click at 220 170, with waits in between, and
            // 240 is passed to Start as the run's limit.
            Assert.Matches(@"Pressed: ButtonSprite_QSP_check[\s\S]*Pressed: ButtonSprite_QSP_speaker_button[\s\S]*Going to interaction [67]\.0", log);
        }

        [Fact]
        public void QuitandoSonidosPracticaStarts()
        {
            ProgramRun.AssertStarts("QuitandoSonidosPractica", 1, Spanish);
        }

        [Fact]
        public void ReboteDeSilabasStarts()
        {
            ProgramRun.AssertStarts("ReboteDeSilabas", 1, Spanish);
        }

        [Fact]
        public void RescatandoLetrasYMarcianosStarts()
        {
            ProgramRun.AssertStarts("RescatandoLetrasYMarcianos", 1, Spanish);
        }

        [Fact]
        public void RimasIntroduccionStarts()
        {
            ProgramRun.AssertStarts("RimasIntroduccion", 1, Spanish);
        }

        [Fact]
        public void RimasPracticaStarts()
        {
            ProgramRun.AssertStarts("RimasPractica", 1, Spanish);
        }

        [Fact]
        public void SemillasCulturalesStarts()
        {
            ProgramRun.AssertStarts("SemillasCulturales", 1, Spanish);
        }

        [Fact]
        public void SilabasIntroduccionStarts()
        {
            ProgramRun.AssertStarts("SilabasIntroduccion", 1, Spanish);
        }

        [Fact]
        public void SilabasMusicalesStarts()
        {
            ProgramRun.AssertStarts("SilabasMusicales", 1, Spanish);
        }

        [Fact]
        public void SilabasPicaPicaStarts()
        {
            ProgramRun.AssertStarts("SilabasPicaPica", 1, Spanish);
        }

        [Fact]
        public void SilabasPracticaStarts()
        {
            ProgramRun.AssertStarts("SilabasPractica", 1, Spanish);
        }

        [Fact]
        public void SilabasPracticaAvanzadaStarts()
        {
            ProgramRun.AssertStarts("SilabasPracticaAvanzada", 1, Spanish);
        }

        [Fact]
        public void SilabasPracticaAvanzadaLightsUpAndInstructsBeforeTheFirstPattern()
        {
            // The lights (3) place the syllables on the buttons and arm the first pattern's score;
            // the instruction (2) follows, then the first pattern is played (4).
            var log = ProgramRun.Start("activity=SilabasPracticaAvanzada&dataset=1" + Spanish, "await Going to interaction 4.0\nquit\n");
            // The script ends the run once interaction 4.0 is logged, so 4.0 is the last required
            // event. The match only passes if 3.6 comes before the SPA_instruct_2 audio, and that
            // audio comes before 4.0.
            Assert.Matches(@"Going to interaction 3\.6[\s\S]*Playing audio SPA_instruct_2[\s\S]*Going to interaction 4\.0", log);
        }

        [Fact]
        public void SilabasRepasoStarts()
        {
            ProgramRun.AssertStarts("SilabasRepaso", 1, Spanish);
        }

        [Fact]
        public void SilabasYAplausosStarts()
        {
            ProgramRun.AssertStarts("SilabasYAplausos", 1, Spanish);
        }

        [Fact]
        public void SuperLaboratorioDeLetrasStarts()
        {
            ProgramRun.AssertStarts("SuperLaboratorioDeLetras", 1, Spanish);
        }

        [Fact]
        public void SuperLaboratorioDeLetrasQueuesEveryRoundOfAShortDataSet()
        {
            // "m" is asked once and "s" twice: the queue is s, m, s, with no round beside its repeat.
            var data = new SuperLaboratorioDeLetrasDatasetData
            {
                Assessment = new List<SuperLaboratorioDeLetrasAssessmentData> { Assessment("m", 1), Assessment("s", 2) }
            };
            // SetUpLetters returns the first round, and each NextAssessment call returns the next
            // one without taking the data again. This means the queue is kept on BuildAMonsterData
            // between calls, and SetUpLetters must run first. A C# array initializer evaluates
            // left to right, which keeps that order. One assessment of m plus two of s gives three
            // rounds, so three calls use the whole queue.
            var rounds = new[] { BuildAMonsterData.SetUpLetters(data), BuildAMonsterData.NextAssessment(), BuildAMonsterData.NextAssessment() };
            // Only CorrectLetter is compared. The distractor lists are empty, so each round
            // carries just its target letter.
            Assert.Equal(new[] { "s", "m", "s" }, rounds.Select(round => round.CorrectLetter));
        }

        private static SuperLaboratorioDeLetrasAssessmentData Assessment(string letter, int numTimesAssessed)
        {
            // Builds one assessment with a single target whose letter also serves as its audio
            // name, and with no distractors. numTimesAssessed sets how many rounds of the queue
            // the letter fills, as the test above relies on.
            return new SuperLaboratorioDeLetrasAssessmentData
            {
                NumTimesAssessed = numTimesAssessed,
                Target = new List<SuperLaboratorioDeLetrasLetterData> { new SuperLaboratorioDeLetrasLetterData { Letter = letter, Audio = letter } },
                Distractors = new List<SuperLaboratorioDeLetrasLetterData>()
            };
        }

        [Fact]
        public void TesoroDeLetrasSubmarinasStarts()
        {
            ProgramRun.AssertStarts("TesoroDeLetrasSubmarinas", 1, Spanish);
        }

        [Fact]
        public void VelosilabasStarts()
        {
            ProgramRun.AssertStarts("Velosilabas", 1, Spanish);
        }

        [Fact]
        public void VocabularioAcademicoIntroduccionStarts()
        {
            ProgramRun.AssertStarts("VocabularioAcademicoIntroduccion", 1, Spanish);
        }

        [Fact]
        public void VocabularioComicoStarts()
        {
            ProgramRun.AssertStarts("VocabularioComico", 1, Spanish);
        }

        [Fact]
        public void VocabularioDeLecturaIntroduccionStarts()
        {
            ProgramRun.AssertStarts("VocabularioDeLecturaIntroduccion", 1, Spanish);
        }

        [Fact]
        public void VocabularioDeLecturaPracticaStarts()
        {
            ProgramRun.AssertStarts("VocabularioDeLecturaPractica", 1, Spanish);
        }

        [Fact]
        public void VocalesPracticaStarts()
        {
            ProgramRun.AssertStarts("VocalesPractica", 1, Spanish);
        }
    }
}
