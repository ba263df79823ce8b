/*
 * Sets up the second Spanish letters-and-sounds activity by reusing the first activity's logic and
 * media and changing only its data provider, audio sequences and three graphics. The constructor
 * adds the first activity's media set; the base class is expected to call GetDataProvider and
 * InitializeUniqueAudiosAndGraphics. Many sequences are passed to
 * StateManager.WaitFor(...Download()) as soon as they are built. Incorrect-answer audio is rebuilt
 * from the clicked button each time PrepareIncorrectFeedback runs.
 */
using Imagine.Activities.LasLetrasYSusSonidos;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;

namespace Imagine.Activities.LasLetrasYSusSonidosII
{
    [ActivityVisibility(ReleaseLevel.Pre, ReleaseVisibility.Inclusive)]
    [ProductFeature(Product.EspanolI)]
    public class LasLetrasYSusSonidosII : LasLetrasYSusSonidos.LasLetrasYSusSonidos
    {
        public LasLetrasYSusSonidosII(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Pulls in the "LasLetrasYSusSonidos" media set so the names below also resolve
            // against the first activity's assets, and registers that load with the state manager.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("LasLetrasYSusSonidos"));
        }

        protected override void GetDataProvider()
        {
            // Stores the provider in the base class's _dataProvider field, where the base logic
            // looks it up.
            _dataProvider = new LasLetrasYSusSonidosIIDataProvider(DynamicDataProvider);
        }

        protected override void InitializeUniqueAudiosAndGraphics()
        {
            // Sets the base-class flag for the second version before any sequence is built.
            _isLasLetras2 = true;

            // Datasets 1 and 3 use prompt LLYSS_16; every other dataset, including 2 and 4, uses
            // LLYSS_15. The word audio plays both first and last.
            if (DataSet == 1 || DataSet == 3)
            {
                _aLetterSoundAndWord = new AudioSequence(
                                            InitializeAudio("word", AudioType.Environment),
                                            InitializeAudio("LLYSS_16"),
                                            InitializeAudio("letterSound", AudioType.Environment),
                                            InitializeAudio("word", AudioType.Environment));
            }
            else
            {
                _aLetterSoundAndWord = new AudioSequence(
                                            InitializeAudio("word", AudioType.Environment),
                                            InitializeAudio("LLYSS_15"),
                                            InitializeAudio("letterSound", AudioType.Environment),
                                            InitializeAudio("word", AudioType.Environment));
            }
            // Hands the download to the state manager, as with the other sequences created with
            // new below.
            StateManager.WaitFor(_aLetterSoundAndWord.Download());

            // Built from an empty sequence so the capital-letter prompt can be inserted
            // conditionally.
            _aLetterAndSound = new AudioSequence();
            _aLetterAndSound.Audios.Add(InitializeAudio("letter", AudioType.Environment));
            // _isCapitalDataSet must already be set by the base class; with it the sequence is
            // letter, "mayuscula", sound (three audios), without it letter and sound (two audios).
            if (_isCapitalDataSet)
                _aLetterAndSound.Audios.Add(InitializeAudio("mayuscula"));
            _aLetterAndSound.Audios.Add(InitializeAudio("letterSound", AudioType.Environment));
            StateManager.WaitFor(_aLetterAndSound.Download());

            _tracingIntroduction = new AudioSequence(
                                        InitializeAudio("LLYSS_17"), 
                                        InitializeAudio("letterNameUp", AudioType.Environment));

            _aLetterCapital = InitializeAudioSequence(InitializeAudio("LLYSS_vamos_esp"), InitializeAudio("LLYSS_la_suena_esp"));

            _aSayLetterCapital = InitializeAudioSequence(InitializeAudio("letterSound", AudioType.Environment), InitializeAudio("LLYSS_5"), InitializeAudio("letterSound", AudioType.Environment));
            // Both fields refer to the same sequence object, so the capital and lowercase cases
            // play identical audio.
            _aSayLetter = _aSayLetterCapital;

            _aLSAS_2 = InitializeAudioSequence(InitializeAudio("teAcuerdas"), InitializeAudio("letterNameDown", AudioType.Environment),
                                               InitializeAudio("mayusculaQuestion"));

            _aLSAS_3 = InitializeAudioSequence("LLYSS_2");

            _aLSAS_4 = InitializeAudioSequence(InitializeAudio("laLetra"), InitializeAudio("letter", AudioType.Environment), InitializeAudio("minuscula"),
                                               InitializeAudio("LLYSS_3"), InitializeAudio("letter", AudioType.Environment), InitializeAudio("mayuscula"),
                                               InitializeAudio("letterSound", AudioType.Environment));

            _aLSAS_5 = InitializeAudioSequence(InitializeAudio("LLYSS_4"));
            _aLSAS_6 = InitializeAudioSequence("LLYSS_6");
            // Uses the same audio name as _aLSAS_5 but through the string overload instead of a
            // pre-initialized audio.
            _aLSAS_8 = InitializeAudioSequence("LLYSS_4");

            _aLSAS_9 = new AudioSequence(InitializeAudio("LLYSS_dedo_esp"));
            StateManager.WaitFor(_aLSAS_9.Download());

            _aLSAS_10 = new AudioSequence(InitializeAudio("LLYSS_traza_esp"));
            StateManager.WaitFor(_aLSAS_10.Download());

            _aLSAS_12 = new AudioSequence(InitializeAudio("letterSound", AudioType.Environment), InitializeAudio("word", AudioType.Environment));
            StateManager.WaitFor(_aLSAS_12.Download());

            _aLSAS_14 = new AudioSequence(InitializeAudio("LLYSS_11"), InitializeAudio("letterSound", AudioType.Environment));
            StateManager.WaitFor(_aLSAS_14.Download());

            // Same content as _aLSAS_14 but a separate sequence instance.
            _aLSAS_16 = new AudioSequence(InitializeAudio("LLYSS_11"), InitializeAudio("letterSound", AudioType.Environment));
            StateManager.WaitFor(_aLSAS_16.Download());

            _aLSAS_17 = InitializeAudioSequence("LLYSS_13");
            _aLSAS_18 = InitializeAudioSequence("LLYSS_14");

            _aCorrectLetterSequence = new AudioSequence(InitializeAudio("letter", AudioType.Environment), InitializeAudio("letterSound", AudioType.Environment));
            StateManager.WaitFor(_aCorrectLetterSequence.Download());

            // The three graphics are only initialized here; no download is waited on for them.
            _gBackground5 = InitializeGraphic("tracingBackground");
            _gLetterHi = InitializeGraphic("letterHi");
            _gFirstLetterHi = InitializeGraphic("smallLetterHi");
        }

        protected override void PrepareIncorrectFeedback()
        {
            // Reads "buttonNum" from the clicked button's Vars, so _gClickedButton must be set
            // before this runs. A button number of 2 gives the name "distractorLetter2", loaded as
            // environment audio.
            _aLSAS_15 = new AudioSequence(InitializeAudio("LLYSS_incorrect_esp"),
                                          InitializeAudio(string.Format("distractorLetter{0}", _gClickedButton.Vars["buttonNum"]), AudioType.Environment));
            StateManager.WaitFor(_aLSAS_15.Download());
        }
    }
}
