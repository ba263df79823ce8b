/*
 * A scripted automated test of the MyKindOfArt activity that subclasses it and runs each activity
 * step from a state handler, then feeds simulated mouse input into chosen interactions. The
 * constructor registers the test with the automation helper and builds the expected list of states
 * in SetFlow. As the activity moves through states 1 to 18, the handlers click glossary words,
 * turn the page, close the glossary box and drag each Venn word through Left, Center and Right
 * targets. Instance fields carry indexes and click progress from one call to the next. The run
 * ends with a screenshot whose comparison must finish before the final result is posted.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.MyKindOfArt;
using Imagine.Activities.Test_MyKindOfArt;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.ExtensionMethods;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_MyKindOfArt {
    [AutomationActivityTest]
    public class Test_MyKindOfArt : MyKindOfArt.MyKindOfArt {
        /// <summary>
        /// currentGlossaryWord indexes test_glossaryWords and currentVennWord indexes
        /// test_vennButtons. Both persist across calls, so a state can act on the item an earlier
        /// state advanced to.
        /// </summary>
        private int _currentInteraction = -1, currentGlossaryWord, currentVennWord;
        private int vennDropLocation;
        /// <summary>
        /// Holds the target of the last drop. Its starting value of "Left" makes the first
        /// Left-bound Venn word skip the Left target on its first drop; ClickAndDropVennWord shows
        /// the trace.
        /// </summary>
        private string droppedVennLocation = "Left";
        private string ImageName = string.Empty, ImageBeingCompared = string.Empty;
        private int glossaryWordClickCount;
        /// <summary>
        /// clickedVennWord and mouseMovedToVenn split one drag into three calls of
        /// ClickAndDropVennWord: press, move, release.
        /// </summary>
        private bool clickedVennWord;
        private bool mouseMovedToVenn;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// posted makes sure State18 posts the final result only once. _passed starts true and only
        /// ever turns false when a check fails.
        /// </summary>
        private bool _passed = true, posted;
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Set only by ImageCompareDone. State18 waits on it before it posts the result.
        /// </summary>
        private bool imageCompareDone;

        /// <summary>
        /// DataSet is read in SetFlow while the constructor runs, so the base constructor must
        /// already have made it available.
        /// </summary>
        public Test_MyKindOfArt(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies) {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            // The test is hooked into the automation helper before State is zeroed and the flow is
            // built. Later handlers rely on the helper's Controller, Flow and logging.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            SetFlow();
        }

        #region states

        /// <summary>
        /// Delegates the whole state, with the activity's own intro step, to EmptyAutomationState
        /// and adds no test input.
        /// </summary>
        [State(1)]
        public void State1() {
            _automation.EmptyAutomationState(IntroAnimation, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Every full handler follows the same order. If CheckToEndActivity says to stop, it calls
        /// LetsGo. Otherwise it runs the activity's own step inside an inner try, so an error there
        /// is logged as an activity error and the test actions in the switch still run. Errors from
        /// the test actions go to the outer catch as automation errors.
        /// </summary>
        [State(2)]
        public void State2() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        IntroVideo();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        // Interaction 0 is where each handler passes the state visit to
                        // VerifyFlow.
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 3:
                            // The time is stamped at interaction 3 so interaction 4 can measure
                            // how long it has waited.
                            _startTime = _dateTime.Now;
                            break;
                        case 4:
                            // The move-on button is pressed only once the nav bar shows and more
                            // than one second has passed since interaction 3. For example, with a
                            // start at 10.0 s, calls at 10.6 s do nothing and a call at 11.2 s
                            // presses it.
                            if (NavBar.IsShowing == true) {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000) {
                                    OnMoveOnButton();
                                }
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(3)]
        public void State3() {
            _automation.EmptyAutomationState(GlossaryFrontLoad, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
        public void State4() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        GlossaryUserInput();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // The handler alternates between calls. If a click is still being
                        // processed, it releases the button. Otherwise it clicks the current
                        // glossary word and advances the index, so State5 finds that word at
                        // currentGlossaryWord - 1.
                        case 1:
                            if (_automation.Controller.IsProcessingClick) {
                                _automation.Controller.ReleaseMouseButton();
                            } else {
                                _logger.Info("@@@@@ DEBUG @@@@@ - Clicking GlossaryWord (" + test_glossaryWords[currentGlossaryWord].GetText() + ")");
                                _automation.Controller.ClickOnSprite(test_glossaryWords[currentGlossaryWord], true);
                                currentGlossaryWord++;
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(5)]
        public void State5() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        GlossaryDefinitions();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 4:
                            // Checks that the word clicked in State4 is now disabled. This relies
                            // on State4 having advanced currentGlossaryWord past it; at 0 the
                            // index would be -1 and the lookup would throw into the outer catch.
                            if (test_glossaryWords[currentGlossaryWord - 1].IsEnabled) {
                                _logger.Error("**AUTOMATION TEST FAILED** - Glossary Word (" + test_glossaryWords[currentGlossaryWord - 1].GetText() + ") was NOT marked Disabled after clicking it!");
                                _passed = false;
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(6)]
        public void State6() {
            _automation.EmptyAutomationState(CompareContrastSkillsStart, StateManager.State, StateManager.Interaction);
        }

        [State(7)]
        public void State7() {
            _automation.EmptyAutomationState(ReadPage, StateManager.State, StateManager.Interaction);
        }

        [State(8)]
        public void State8() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        PageUserInput();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            _logger.Info("@@@@@ DEBUG @@@@@ - Beginning of 5.7 - BoldWordCount = (" + test_boldedWords.Count + ")");
                            // Each bolded word takes two calls: a click, then a release that bumps
                            // the count. With 3 bolded words the sequence is click 0, release (1),
                            // click 1, release (2), click 2, release (3), then the page-corner
                            // click and its release.
                            if (glossaryWordClickCount < test_boldedWords.Count) {
                                if (_automation.Controller.IsProcessingClick) {
                                    _logger.Info("@@@@@ DEBUG @@@@@ - RELEASING MOUSEBUTTON OF GLOSSARY WORD CLICK!!!!!!!!!!");
                                    glossaryWordClickCount++;
                                    // keep track of the number of glossary words we're clicking
                                    _automation.Controller.ReleaseMouseButton();
                                } else {
                                    _logger.Info("@@@@@ DEBUG @@@@@ - Clicking Glossary Word (" + glossaryWordClickCount + ")");
                                    _automation.Controller.ClickOnSprite(test_boldedWords[glossaryWordClickCount], true);
                                }
                            } else {
                                _logger.Info("@@@@@ DEBUG @@@@@ - BEGINNING OF PAGE TURN!!!!!!!!!!");
                                // The count is reset to 0 only when the page-corner click is
                                // released, so the next page starts clicking its bolded words from
                                // the first one.
                                if (_automation.Controller.IsProcessingClick) {
                                    _logger.Info("@@@@@ DEBUG @@@@@ - RELEASING MOUSEBUTTON OF PAGE TURN!!!!!!!!!!");
                                    glossaryWordClickCount = 0;
                                    _automation.Controller.ReleaseMouseButton();
                                } else {
                                    _logger.Info("@@@@@ DEBUG @@@@@ - Clicking pageCorner!");
                                    _automation.Controller.ClickOnSprite(test_pageCornerR, true);
                                    currentGlossaryWord = 0;
                                }
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(9)]
        public void State9() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        GlossaryWordBox();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 6:
                            // This state checks for a pressed button with IsMouseButtonPressed(0)
                            // rather than IsProcessingClick, then releases it before it clicks the
                            // close button again.
                            if (_automation.Controller.IsMouseButtonPressed(0)) {
                                _automation.Controller.ReleaseMouseButton();
                            } else {
                                _logger.Info("@@@@@ DEBUG @@@@@ - Clicking Close button on Glossary Dialog!");
                                _automation.Controller.ClickOnSprite(test_glossBox_close, true);
                                currentGlossaryWord = 0;
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(10)]
        public void State10() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        VennScreen();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // The Venn drag runs during interaction 8 here and interaction 1 in
                        // State12. It shares its state fields with State17, which resets them
                        // after a correct drop.
                        case 8:
                            ClickAndDropVennWord();
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(11)]
        public void State11() {
            _automation.EmptyAutomationState(VennPlacementScreen, StateManager.State, StateManager.Interaction);
        }

        [State(12)]
        public void State12() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        VennPlacementUserInput();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            ClickAndDropVennWord();
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(13)]
        public void State13() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        FirstIncorrectCommon();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // In an incorrect-answer state the drop must not match the word's
                            // correct location. If the button's location equals the last drop
                            // target, the test records a failure.
                            if (test_vennButtons[currentVennWord].ButtonLoc.ToString() == droppedVennLocation) {
                                _logger.Error("**AUTOMATION TEST FAILED** - 1st Incorrect, Venn diagram location (" + test_vennButtons[currentVennWord].ButtonLoc + ") was NOT as expected (" + droppedVennLocation + ")");
                                _passed = false;
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(14)]
        public void State14() {
            _automation.EmptyAutomationState(FirstIncorrectDS1, StateManager.State, StateManager.Interaction);
        }

        [State(15)]
        public void State15() {
            _automation.EmptyAutomationState(FirstIncorrectDS2_5, StateManager.State, StateManager.Interaction);
        }

        [State(16)]
        public void State16() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        SecondIncorrect();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // This is the same check for the second incorrect attempt: a drop that
                            // matched the correct location should not have reached this state.
                            if (test_vennButtons[currentVennWord].ButtonLoc.ToString() == droppedVennLocation) {
                                _logger.Error("**AUTOMATION TEST FAILED** - 2nd Incorrect, Venn diagram location (" + test_vennButtons[currentVennWord].ButtonLoc + ") was NOT as expected (" + droppedVennLocation + ")");
                                _passed = false;
                            }
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(17)]
        public void State17() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        Correct();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // A correct drop resets the drag fields so the next word starts
                            // pressed-free and cycles from the Left target again. The check here
                            // is the reverse of the incorrect states: the drop must match the
                            // button's location. The word index advances even when the check
                            // fails.
                            clickedVennWord = false;
                            vennDropLocation = 0;
                            if (test_vennButtons[currentVennWord].ButtonLoc.ToString() != droppedVennLocation) {
                                _logger.Error("**AUTOMATION TEST FAILED** - Venn diagram location (" + test_vennButtons[currentVennWord].ButtonLoc + ") was NOT as expected (" + droppedVennLocation + ")");
                                _passed = false;
                            }
                            currentVennWord++;
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(18)]
        public void State18() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
            } else {
                try {
                    _currentInteraction = StateManager.Interaction;
                    try {
                        Finish();
                    } catch (Exception e) {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction) {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            // ImageName is set before the screenshot because ScreenshotDone uses
                            // it to build the compared image's name.
                            ImageName = "FinalVennDiagram";
                            if (_automation.Verbose)
                                _logger.Info("@@@@ DEBUG @@@@ - 12.1 - automation.state = " + _automation.State + " ScreenShot - (" + ImageName + ")");
                            _automation.TakeScreenshot(ScreenshotDone);
                            break;
                        case 3:
                            // Interaction 3 repeats until the asynchronous comparison sets
                            // imageCompareDone. The first call after that folds the flow check
                            // into _passed and posts it once. Later calls hand control back
                            // through AutomationLetsGo.
                            if (imageCompareDone) {
                                if (!posted) {
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                                    posted = true;
                                    _automation.PostFinalResult(_passed);
                                } else
                                    _automation.AutomationLetsGo(this);
                            } else
                                _logger.Info("@@@@ DEBUG @@@@ - Waiting for imageCompareDone to be true!");
                            break;
                    }
                } catch (Exception e) {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Each call does one step of a drag. On the first call it presses on the current word's
        /// graphic. On the second call it moves the mouse to the midpoint of the next target. On
        /// the third call it releases, which drops the word, and clears both flags so the next call
        /// presses again.
        /// </summary>
        private void ClickAndDropVennWord() {
            if (mouseMovedToVenn) {
                clickedVennWord = false;
                mouseMovedToVenn = false;
                _automation.Controller.ReleaseMouseButton();
                return;
            }
            if (!clickedVennWord) {
                clickedVennWord = true;
                _logger.Info("@@@@@ DEBUG @@@@@ - Clicking on Word (" + test_vennButtons[currentVennWord].Text.GetText() + ")");
                _automation.Controller.ClickOnSprite(test_vennButtons[currentVennWord].Graphic, true);
            } else {
                var point = new Point(0, 0);
                // If the word belongs Left, the last drop was Left and the cycle is at 0, the Left
                // target is skipped. For example, on the very first word with ButtonLoc Left, the
                // field's initial "Left" causes the first drop to go to Center.
                if (test_vennButtons[currentVennWord].ButtonLoc.ToString() == "Left") {
                    if (vennDropLocation == 0 && droppedVennLocation == "Left") {
                        vennDropLocation++;
                    }
                }
                // vennDropLocation steps 0, 1, 2 to Left, Center, Right and wraps back to 0 after
                // Right. A word whose place is Right is therefore dropped Left, then Center, then
                // Right, unless State17 resets the cycle sooner.
                switch (vennDropLocation) {
                    case 0:
                        _logger.Info("@@@@@ DEBUG @@@@@ - Drop on Left Venn LeftUpperCorner = " + test_vennLeft.Location + ", Height/Width = (" + test_vennLeft.Height + "/" + test_vennLeft.Width + ")");
                        point = test_vennLeft.GetMidPoint();
                        droppedVennLocation = "Left";
                        vennDropLocation++;
                        break;
                    case 1:
                        _logger.Info("@@@@@ DEBUG @@@@@ - Drop on Center Venn LeftUpperCorner = " + test_vennCenter.Location + ", Height/Width = (" + test_vennCenter.Height + "/" + test_vennCenter.Width + ")");
                        point = test_vennCenter.GetMidPoint();
                        droppedVennLocation = "Center";
                        vennDropLocation++;
                        break;
                    case 2:
                        _logger.Info("@@@@@ DEBUG @@@@@ - Drop on Right Venn LeftUpperCorner = " + test_vennRight.Location + ", Height/Width = (" + test_vennRight.Height + "/" + test_vennRight.Width + ")");
                        point = test_vennRight.GetMidPoint();
                        droppedVennLocation = "Right";
                        vennDropLocation = 0;
                        break;
                }
                _logger.Info("@@@@@ DEBUG @@@@@ - Dropping at Point " + point);
                _automation.Controller.SetMousePosition(point);
                mouseMovedToVenn = true;
            }
        }

        /// <summary>
        /// This is the callback for CompareImage. The result is lowercased, so the match ignores
        /// case. Only "fail" or an unrecognised string marks the run failed, on both the helper and
        /// _passed. Disabled, not-connected and new-baseline results leave the outcome unchanged.
        /// </summary>
        private void ImageCompareDone(string result) {
            if (_automation.Verbose)
                _logger.Info("Compare Image Done: " + result);
            switch (result.ToLower()) {
                case "pass":
                    _logger.Info("Image compare passed for (" + ImageBeingCompared + ")!");
                    break;
                case "fail":
                    _logger.Error("Image compare failed for (" + ImageBeingCompared + ")!");
                    _automation.Passed = false;
                    _passed = false;
                    break;
                case "pass - new image saved":
                    _logger.Warning("New baseline image saved.");
                    break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.");
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.");
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _automation.Passed = false;
                    _passed = false;
                    break;
            }
            _logger.Info("SETTING imageCompareDone to true!!!!!!!!");
            // The flag is set after every result, failures and unknown strings included, so
            // State18 never waits forever on a result that arrived.
            imageCompareDone = true;
        }

        /// <summary>
        /// This is the callback for TakeScreenshot. It sends the image to CompareImage under the
        /// activity name and DataSet, and registers ImageCompareDone to receive the verdict.
        /// </summary>
        private void ScreenshotDone(byte[] image) {
            if (_automation.Verbose)
                _logger.Info("Screenshot Done");

            // This list of names is passed to CompareImage with the allowed-failed-pixels
            // argument. Its one entry is kept exactly as written.
            var allowedFailedPixels = new List<string>
            {
                "MKOA_FinalVennDiagram",
            };

            // The name is used only for log messages. With DataSet 2 and ImageName
            // "FinalVennDiagram" it reads "2-FinalVennDiagram.png".
            ImageBeingCompared = DataSet + "-" + ImageName + ".png";
            _automation.CompareImage(image, allowedFailedPixels, "MyKindOfArt", DataSet, ImageCompareDone);
        }

        /// <summary>
        /// Builds the expected sequence of states as "N.0" strings, which the automation's Flow
        /// holds for VerifyFlow and VerifyFlowAtEnd. State 11 is never listed.
        /// </summary>
        private void SetFlow() {
            _automation.Flow.Add(1 + ".0");
            _automation.Flow.Add(2 + ".0");
            _automation.Flow.Add(3 + ".0");
            _automation.Flow.Add(4 + ".0");
            _automation.Flow.Add(5 + ".0");
            _automation.Flow.Add(6 + ".0");
            _automation.Flow.Add(7 + ".0");
            _automation.Flow.Add(8 + ".0");
            _automation.Flow.Add(9 + ".0");
            _automation.Flow.Add(10 + ".0");
            _automation.Flow.Add(12 + ".0");
            _automation.Flow.Add(13 + ".0");
            // Only one of states 14 and 15 is expected: 14 when DataSet is 1 and 15 when DataSet
            // is above 1. A DataSet of 0 or below adds neither.
            if (DataSet == 1) {
                _automation.Flow.Add(14 + ".0");
            }
            if (DataSet > 1) {
                _automation.Flow.Add(15 + ".0");
            }
            _automation.Flow.Add(16 + ".0");
            _automation.Flow.Add(17 + ".0");
            _automation.Flow.Add(18 + ".0");
        }
        #endregion
    }
}
