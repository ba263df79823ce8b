/*
 * Three consecutive states of the activity's step sequence, each a switch on
 * StateManager.Interaction so every case is one step, most of them waiting on an audio clip and
 * the default case repeating the interaction. States 17 and 18 share a pattern: step 0 locks and
 * grays the answer chosen in _answerSelected and stores it in answeredBox/answeredText, and later
 * steps read those fields to choose feedback. Each DataSet gets its own audio, highlights or
 * numbered branch of steps. State 19 positions the BATS map text, then disposes the activity's
 * graphics before GoToState(20).
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.IntroToMainIdea {
    public partial class IntroToMainIdea : Activity {

        #region States

        [State(17)]
        public void State17() {

            // Each call runs one step; later steps rely on fields set by earlier ones, so their
            // order matters.
            int interaction = StateManager.Interaction;
			switch (interaction) {
				// Any _answerSelected other than 1 or 2, including 0, falls through to the third
				// box.
				case 0:
				if(_answerSelected == 1){
					answeredBox = _answerBox1;
					answeredText = _answerText1;
				}
				else if (_answerSelected == 2){
					answeredBox = _answerBox2;
					answeredText = _answerText2;
				}
				else{
					answeredBox = _answerBox3;
					answeredText = _answerText3;
				}

				answeredBox.Unhighlight();
				answeredBox.Disable();
				answeredText.Gray();

				StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(_answerSelected)));
				break;

				// Reads answeredText, so this step depends on step 0 having run in this state.
				case 1:
				switch(DataSet){

					case GM:

						break;

					case PPE:
					
					// Compares the shown text with the second entry of the answer table (index 1)
					// to choose between two clips.
					if(answeredText.GetText() == PPE_ANSWERS[1]){
						StateManager.WaitFor(AudioManager.Play(_imiq174));
					}
					else{
						StateManager.WaitFor(AudioManager.Play(_imiq163));
					}
					break;

					case MAYA:
					
					 if(answeredText.GetText() == MAYA_ANSWERS[1]){
						StateManager.WaitFor(AudioManager.Play(_imiq173));
					}
					else{
						StateManager.WaitFor(AudioManager.Play(_imiq169));
					}
					break;

					default:

						StateManager.WaitFor(AudioManager.Play(_imiq79));
						break;
				}
				break;

				case 2:
				switch(DataSet){

					case PPE:
					break;

					case MAYA:
					break;

					case GM:
						_batsMapMainEmpty.Highlight();
						StateManager.WaitFor(AudioManager.Play(_imiq153));
						break;

					default:
						_batsMapDetails1Full.Highlight();
						_batsMapDetails2Full.Highlight();
						StateManager.WaitFor(AudioManager.Play(_imiq81));
						break;
				}
				break;

				case 3:
				UnhighlightAll();
				StateManager.WaitFor(AudioManager.Play(_imiq82));
				break;

				case 4:
				// Handlers attached here light a map piece only while the question clip plays, so
				// they must be attached before PlayInstruction starts it.
				switch (DataSet) {
					case GM:
					// Each pass through this step attaches another pair of handlers to the same
					// clip object.
					GetQuestionAudio().Started += (s, e) => {
						_batsMapDetailsEmpty.Highlight();
					};

					GetQuestionAudio().Stopped += (s, e) => {
						_batsMapDetailsEmpty.Unhighlight();
					};

					break;

					case PPE:
					GetQuestionAudio().Started += (s, e) => {
						_batsMapDetails3Full.Highlight();
					};

					GetQuestionAudio().Stopped += (s, e) => {
						_batsMapDetails3Full.Unhighlight();
					};

					break;

					default:
					GetQuestionAudio().Started += (s, e) => {
						_batsMapMainEmpty.Highlight();
					};

					GetQuestionAudio().Stopped += (s, e) => {
						_batsMapMainEmpty.Unhighlight();
					};

					break;
				}

				StateManager.WaitFor(AudioManager.PlayInstruction(GetQuestionAudio()));
				break;

				case 5:
				EnableUserInput(15000, false);
				break;

				// Interactions past 5 fall here and repeat.
				default:
				StateManager.RepeatInteraction();
				break;
			}
        }

        [State(18)]
        public void State18() {

            int interaction = StateManager.Interaction;
			switch (interaction) {
				case 0:
				// Same answer lookup as in State17: 1 and 2 pick their boxes and every other value
				// picks the third.
				if(_answerSelected == 1){
					answeredBox = _answerBox1;
					answeredText = _answerText1;
				}
				else if (_answerSelected == 2){
					answeredBox = _answerBox2;
					answeredText = _answerText2;
				}
				else{
					answeredBox = _answerBox3;
					answeredText = _answerText3;
				}

				answeredBox.Unhighlight();
				answeredBox.Disable();
				answeredText.Gray();

				StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(_answerSelected)));
				break;

				case 1:
				switch(DataSet){

					// GM and PPE skip steps 1 to 2 and play their own clips in 20–21 or 30–31,
					// then rejoin at step 3 through 22 or 32.
					case GM: //go to another interaction
						StateManager.GoToInteraction(20);
					break;

					case PPE: //go to another interaction
						StateManager.GoToInteraction(30);
					break;

					case MAYA:
						StateManager.WaitFor(AudioManager.Play(_imiq170));
					break;

					default:
						StateManager.WaitFor(AudioManager.Play(_imiq83));
						break;
				}				
				break;

				case 2:

				// Compares against the literal 2, not a named DataSet constant, so only that data
				// set hears _imiq84.
				if(DataSet == 2){
					StateManager.WaitFor(AudioManager.Play(_imiq84));
				}

				break;

				case 3:
				// Hiding and then disabling the check button inside the Started handler keeps the
				// answer from being checked again while the correct box flashes.
				_checkButton.Visible = false;
				_imiq33.Started += (s, e) => {
				GetCorrectAnswerBox().StartFlashing();
				_checkButton.Disable();
				};

				_imiq33.Stopped += (s, e) => {
					GetCorrectAnswerBox().StopFlashing();
				};
				StateManager.WaitFor(AudioManager.PlayInstruction(_imiq33));
				// Input is turned on once the flashing instruction has been queued.
				EnableUserInput(15000, false);
				break;

				case 20:
				StateManager.WaitFor(AudioManager.Play(_imiq154));
				break;

				case 21:
				StateManager.WaitFor(AudioManager.Play(_imiq150));
				break;
				
				case 22:
				StateManager.GoToInteraction(3);
				break;

				case 30:
				StateManager.WaitFor(AudioManager.Play(_imiq164));
				break;

				case 31:
				StateManager.WaitFor(AudioManager.Play(_imiq159));
				break;
				
				case 32:
				StateManager.GoToInteraction(3);
				break;


				default:
				StateManager.RepeatInteraction();
				break;
			}
        }

        [State(19)]
        public void State19() {

			int interaction = StateManager.Interaction;
			switch (interaction) {
				case 0:
				// The main text graphic is created only for BATS, so later uses must keep the same
				// guard.
				if(DataSet == BATS){

					_batsMapMainText = InitializeGraphic("batsmap_maintext");

				}

				break;

				case 1:
				if(DataSet == BATS){

					// Only BATS has _batsMapMainText, which step 0 just created.
					_batsMapMainText.Location = new Point(310, 266);
				}
				StateManager.WaitFor(AudioManager.Play(_imiq18));
				break;

				case 2:
				// GM, PPE and MAYA each jump to a branch of their own (20, 30, 40); every branch
				// returns to step 4, so all data sets pass through the disposal.
				switch(DataSet){

					case GM: //go to another interaction
						StateManager.GoToInteraction(20);
					break;

					case PPE: //go to another interaction
						StateManager.GoToInteraction(30);
					break;

					case MAYA: //go to another interaction
						StateManager.GoToInteraction(40);
					break;

					default:
						StateManager.WaitFor(AudioManager.Play(_imiq85));
					break;
				}
				break;

				case 3:
				StateManager.WaitFor(AudioManager.Play(_imiq86));
				break;

				case 4:
				// The map pieces are checked for null first because not every data set creates
				// them, while the controls below are disposed without a check.
				if (_batsMapMainEmpty != null) _batsMapMainEmpty.Dispose();
				if (_batsMapMainText != null) _batsMapMainText.Dispose();
				if (_batsMapDetails1Full != null) _batsMapDetails1Full.Dispose();
				if (_batsMapDetails2Full != null) _batsMapDetails2Full.Dispose();
				if (_batsMapDetails3Full != null) _batsMapDetails3Full.Dispose();
				if (_batsMapDetails4Full != null) _batsMapDetails4Full.Dispose();
				if (_batsMapDetails5Full != null) _batsMapDetails5Full.Dispose();
				if (_batsMapDetailsEmpty != null) _batsMapDetailsEmpty.Dispose();
				_questionBox.Dispose();
				_questionText.Dispose();
				_answerBox1.Dispose();
				_answerBox2.Dispose();
				_answerBox3.Dispose();
				_checkButton.Dispose();
				_bats.Dispose();
				_page1.Dispose();
				_page2.Dispose();
				_page3.Dispose();
				_closeButton.Dispose();
				// Control moves on to state 20 only after every graphic of this activity is
				// disposed.
				StateManager.GoToState(20);
				break;

				case 20:
				StateManager.WaitFor(AudioManager.Play(_imiq150));
				break;

				case 21:
				StateManager.WaitFor(AudioManager.Play(_imiq155));
				break;
			
				// Sends GM back to the shared disposal step.
				case 22:
				StateManager.GoToInteraction(4);
				break;

				case 30:
				StateManager.WaitFor(AudioManager.Play(_imiq165));
				break;

				case 31:
				StateManager.WaitFor(AudioManager.Play(_imiq159));
				break;
			
				case 32:
				StateManager.GoToInteraction(4);
				break;

				case 40:
				StateManager.WaitFor(AudioManager.Play(_imiq170));
				break;

				case 41:
				StateManager.WaitFor(AudioManager.Play(_imiq171));
				break;
			
				case 42:
				StateManager.GoToInteraction(4);
				break;

				default:
				StateManager.RepeatInteraction();
				break;
			}
        }
        #endregion
    }
}
