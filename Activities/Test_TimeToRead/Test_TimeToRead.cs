/*
 * Runs the TimeToRead reading activity as an automated test. It hides the activity's state
 * handlers and drives a numbered step machine kept in _automation.State. Each handler runs the
 * base handler and then, depending on the interaction number, checks the recorded flow, jumps the
 * step counter or calls ProcessPage. ProcessPage seeds the glossary word set, screenshots each
 * spread for image comparison and turns pages. It also clicks every glossary word instance found
 * on the open spread, closes each dialog, and finally checks that every word was opened before
 * posting a pass or fail. A step that is negated after a click means wait: the next call releases
 * the mouse and moves on, while positive steps are throttled to one every 800 ms after the last
 * click.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Interface.Attributes;
using Imagine.Activities.TimeToRead;
using Imagine.Activities.Passage;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Imagine.Automation;

namespace Imagine.Activities.Test_TimeToRead
{
    [AutomationActivityTest]
	public class Test_TimeToRead : TimeToRead.TimeToRead
	{
		private readonly Automation.IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Injected clock, so the 800 ms click throttle in ProcessPage reads time from the supplied
        /// source rather than the system clock.
        /// </summary>
        private IDateTime _dateTime;
        
        /// <summary>
        /// Suffix of the baseline image name, such as "TTR_0-1". _imageBeingCompared holds the same
        /// text for the pass and fail log lines in ImageCompareDone.
        /// </summary>
        private string _imageName;
        private string _imageBeingCompared;
        /// <summary>
        /// Number of the left page of the spread on screen. It starts at 0 and rises by 2 at each
        /// forward turn in steps 2 and 8, and it drives both image names and the word search in
        /// step 3.
        /// </summary>
        private int _page;
        /// <summary>
        /// Time of the last click. ProcessPage refuses every positive step until 800 ms after it.
        /// </summary>
        private DateTime _clicked;
        /// <summary>
        /// Word instance clicked in step 4. Step 5 removes it from ProcessWordsList and names it in
        /// its log.
        /// </summary>
        private GlossaryWord _currentgwr;
        
        /// <summary>
        /// Replaced in step 3 with the activity data's glossary words before the pages are
        /// searched.
        /// </summary>
        private List<string> GlossaryWords = new List<string>();
        /// <summary>
        /// Instances found on the current spread. Steps 4 and 5 consume them from the end of the
        /// list.
        /// </summary>
        private List<GlossaryWord> ProcessWordsList = new List<GlossaryWord>();
        /// <summary>
        /// Maps each lowercased glossary word to whether its dialog was seen open. It is seeded
        /// with false in step 0, set true in step 5 and checked in step 10.
        /// </summary>
        private readonly Dictionary<string, bool> _processedGlossaryWords = new Dictionary<string, bool>();

        /// <summary>
        /// Starts at -1 until the first handler runs. After that it holds the interaction read on
        /// entry to the latest handler.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and only ever turns false in this class until step 11 replaces it with the
        /// value VerifyFlowAtEnd returns for it.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// The step counter is set to 0 after SetupAutomation, so the first ProcessPage call seeds
        /// the glossary words. _clicked starts at construction time, so that first step waits 800
        /// ms. SetFlow runs last and reads DataSet to fill the expected flow.
        /// </summary>
        public Test_TimeToRead(ActivityDependencies dependencies, Automation.IAutomation auto, IDateTime datetime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            _dateTime = datetime;
            _clicked = _dateTime.Now;
            SetFlow();
        }

        /// <summary>
        /// Passes base.State1 to EmptyAutomationState together with the current state and
        /// interaction instead of calling it directly. State 1 drives no step of its own.
        /// </summary>
        [StateAttribute(1)]
        public new void State1()
        {
            _automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Pattern shared by the handlers below: when CheckToEndActivity is true, LetsGo ends the
        /// activity and the base handler is skipped. Otherwise, errors from the base handler are
        /// logged as activity errors and the automation switch still runs, while errors in the
        /// switch are logged as automation errors. Here, interaction 6 resets the steps to 0 and
        /// interaction 7 advances ProcessPage.
        /// </summary>
        [StateAttribute(2)]
		public new void State2()
		{
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
			try{
                // Captured before base.State2 runs, so the switch acts on the interaction current
                // on entry even if the base handler changes StateManager.Interaction.
                _currentInteraction = StateManager.Interaction;
                try{ base.State2(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 6: _automation.State = 0; break;
                    case 7: ProcessPage(); break;
                }
			}catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

        /// <summary>
        /// Interaction 5 restarts the steps at 0, and interaction 6 advances ProcessPage.
        /// </summary>
        [StateAttribute(3)]
        public new void State3()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State3(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 5: _automation.State = 0; break;
                    case 6: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Same mapping as State3: interaction 5 resets the steps to 0 and interaction 6 advances
        /// ProcessPage.
        /// </summary>
        [StateAttribute(4)]
        public new void State4()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State4(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 5: _automation.State = 0; break;
                    case 6: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Interaction 8 jumps to step 3, which skips seeding, the first screenshot and the first
        /// page turn. Interactions 9 and 10 both advance ProcessPage.
        /// </summary>
        [StateAttribute(5)]
        public new void State5()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State5(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 8: _automation.State = 3; break;
                    case 9:
                    case 10: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Interaction 4 has a case with no action, so it acts like an unlisted interaction.
        /// Interaction 7 advances ProcessPage.
        /// </summary>
        [StateAttribute(8)]
        public new void State8()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State8(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 4: break;
                    case 7: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        
        /// <summary>
        /// Interaction 5 jumps to step 10, the check that every glossary word was opened.
        /// </summary>
        [StateAttribute(9)]
        public new void State9()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State9(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 5: _automation.State = 10; break;
                    case 6: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        
        /// <summary>
        /// Interaction 2 jumps back to step 3, which screenshots the current spread and rebuilds
        /// its word list. Interaction 3 advances ProcessPage.
        /// </summary>
        [StateAttribute(10)] 
        public new void State10()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State10(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 2: _automation.State = 3; break;
                    case 3: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        
        /// <summary>
        /// Same mapping as State10: interaction 2 goes to step 3 and interaction 3 advances
        /// ProcessPage.
        /// </summary>
        [StateAttribute(11)]
        public new void State11()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State11(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 2: _automation.State = 3; break;
                    case 3: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        
        /// <summary>
        /// Both interactions 1 and 2 advance ProcessPage, and no step jump happens in this state.
        /// </summary>
        [StateAttribute(12)]
        public new void State12()
        {
            if(_automation.CheckToEndActivity()) { LetsGo(); return; }
            try{
                _currentInteraction = StateManager.Interaction;
                try{ base.State12(); }catch(Exception e){ _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction){
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 1:
                    case 2: ProcessPage(); break;
                }
            }catch(Exception e){ _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Callback for the screenshots taken in steps 1 and 3. The baseline name is the last
        /// dot-separated part of ToString followed by _imageName, so a namespace-qualified type
        /// name gives "Test_TimeToReadTTR_0-1" for the first spread. The comparison result arrives
        /// later in ImageCompareDone. PreviousState is called and the counter is then raised by one
        /// to leave the -1 wait.
        /// </summary>
        void ScreenshotDone(byte[] image)
        {
            if (_automation.Verbose) { _logger.Info("Screenshot Done"); }

            var s = Regex.Split(this.ToString(), "\\.");
            List<string> names = new List<string> { s[s.Length-1] + _imageName };
            _automation.CompareImage(image, names, "TimeToRead", DataSet, ImageCompareDone, 15, 0.5f);
            _automation.PreviousState();
            _automation.State += 1;
        }

        void ImageCompareDone(string result)
        {
            if (_automation.Verbose) { _logger.Info("Compare Image Done: " + result); }
            // The result is lowercased before matching, so letter case in the returned text does
            // not matter. Only "fail" and unrecognised text clear _passed; a disabled comparison,
            // no server connection and a newly saved baseline all leave it unchanged.
            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed for (" + _imageBeingCompared + ")!");
                    break;
                case "fail":
                    _logger.Error("Image compare failed for (" + _imageBeingCompared + ")!");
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
                    _passed = false;
                    break;
            }
        }
        
        /// <summary>
        /// Runs one step per call, chosen by _automation.State. A step advances either by adding
        /// one or by negating itself after a click, so that the next call releases the mouse.
        /// Example: step 2 clicks and becomes -2, and the next call releases the button and
        /// computes -(-2)+1 = 3.
        /// </summary>
        void ProcessPage(){
            // Negative wait steps skip the throttle, so a held mouse button is released on the
            // very next call.
            if (_automation.State >= 0)
            {
                //Can't click too fast
                if (_dateTime.Now - _clicked < new TimeSpan(0, 0, 0, 0, 800)){return;}
            }
		    switch(_automation.State){
				// Follows the word click in step 4. It releases the button with default arguments
				// and goes to step 5, which inspects the glossary dialog.
				case -4:
					if(_automation.Controller.IsProcessingClick){
						_automation.Controller.ReleaseMouseButton();
					}
					_automation.State *= -1;
					_automation.State += 1;
				    break;
				// Follows closing the glossary in step 5 and returns to step 4 for the next
				// instance, so steps 4 and 5 loop until ProcessWordsList is empty.
				case -5:
					if(_automation.Controller.IsProcessingClick){
						_automation.Controller.ReleaseMouseButton(0, false);
					}
					_automation.State = 4;
				    break;
                // Waits after the click in steps 2, 6, 7 and 8: -2 becomes 3, -6 becomes 7, -7
                // becomes 8 and -8 becomes 9.
                case -2: case -6: case -7: case -8:
					if(_automation.Controller.IsProcessingClick){
						_automation.Controller.ReleaseMouseButton(0, false);
					}
					_automation.State *= -1;
					_automation.State += 1;
                    break;
                case 0:
                {
                    // Adds one false entry per lowercased word. Words that differ only in case
                    // share one key, and a repeated pass keeps flags that are already set.
                    foreach(var gw in Data.GetGlossaryWords())
                    {
                        var lgw = gw.ToLower();
                        if (!_processedGlossaryWords.ContainsKey(lgw))
                        {
                            _processedGlossaryWords.Add(lgw, false);
                        }
                    }
                    _automation.State += 1;
                    break;
                }
                case 1:
                    //Screenshot first page
                    _imageName = string.Format("TTR_{0}-{1}", _page, _page + 1);
                    _imageBeingCompared = _imageName;
                    // Set to -1 before the screenshot is requested, so ProcessPage idles until
                    // ScreenshotDone runs. If attaching fails, the step returns to 1 and is
                    // retried on a later call.
                    _automation.State = -1;
                    try { _automation.TakeScreenshot(ScreenshotDone, new UnityEngine.Rect(0f, 60, 800f, 495f)); }
                    catch (Exception e) {
                        _logger.Warning(string.Format("Exception Attaching Screenshot code to camera.  Message: {0}",
                            e.Message));
                        _automation.State = 1;
                    }
                    break;
                case 2:
                    //Turn page
                    _clicked = _dateTime.Now;
                    _automation.Controller.ClickOnSprite(((SimplePassageGraphics) Book.PageGraphics).RightCornerCurl);
                    // With _page moving from 0 to 2, the image name and word search in step 3
                    // refer to the new spread. Negating to -2 makes the next call release the
                    // button and go to step 3.
                    _page += 2;
                    _automation.State *= -1;
                    break;
                case 3:
                    _imageName = string.Format("TTR_{0}-{1}", _page, _page + 1);
					_imageBeingCompared = _imageName;
                    // Set to -1 as in step 1, but here an exception from TakeScreenshot reaches
                    // the calling state handler's automation error log. The word list below is
                    // rebuilt while the screenshot callback is pending.
                    _automation.State = -1;
					_automation.TakeScreenshot(ScreenshotDone, new UnityEngine.Rect(0f, 60, 800f, 495f));
                    //Create a list of glossary word instances
                    GlossaryWords = Data.GetGlossaryWords();
                    ProcessWordsList.Clear();
                    // Pages are counted from 1 while _page counts from 0 in steps of 2. With _page
                    // = 2, only pages with curPage 2 and 3 are collected.
                    int curPage = 1;
                    foreach(var p in Book.Pages)
                    {
                        if (p.HasText && GlossaryWords.Count > 0)
                        {
                            foreach (var s in GlossaryWords)
                            {
                                // Looks up instances 1 to 5 of each word on each page. An empty
                                // array or a first rect of all zeros counts as no instance, and
                                // only the first rect of a found instance is kept.
                                for (int count = 1; count < 6; count++)
                                {
                                    QuaviTix.Rect[] glossaryrect = p.GetWordRects(s, count);
                                    if (glossaryrect.Length > 0 && glossaryrect[0] != new QuaviTix.Rect(0, 0, 0, 0))
                                    {
                                        if (_automation.Verbose)
                                        {
                                            _logger.Info(string.Format("Instance: {2} Length: {0} Rect: {1} Word: {3}", glossaryrect.Length, glossaryrect[0], count, s));
                                        }
                                        if (_page == curPage || (_page + 1) == curPage)
                                        {
                                            GlossaryWord gwr;
                                            gwr.Word = s; gwr.Rect = glossaryrect[0];
                                            _logger.Info(string.Format("Found Glossary Word: Page {2}, Word {0}, rect {1}", s, glossaryrect[0], curPage));
                                            ProcessWordsList.Add(gwr);
                                        }
                                    }
                                }
                            }
                        }
                        // Raised for every page, including pages without text, so curPage stays
                        // equal to the page's position in Book.Pages plus one.
                        curPage++;
                    }
                    break;
                case 4:
                    // Takes the last instance without removing it, since step 5 removes it. An
                    // empty list, whether empty from the start or after all instances are handled,
                    // moves straight to step 6.
                    if (ProcessWordsList.Count > 0)
                    {
                        _currentgwr = ProcessWordsList[ProcessWordsList.Count - 1];
                        ClickOnWord(_currentgwr);
                        _automation.State *= -1;
                    } else
                    {
                        if (_automation.Verbose) { _logger.Info("Done Processing words.. moving on."); }
                        _automation.State = 6;
                    }
                    break;
                case 5:
                    // Removed before the dialog check, so an instance that fails to open a dialog
                    // is not clicked again. Remove drops the first entry equal in both Word and
                    // Rect.
                    if (ProcessWordsList.Contains(_currentgwr)){ProcessWordsList.Remove(_currentgwr);}
                    if (!Book.Glossary.IsOpen)
                    {
                        // No dialog: the next instance is tried, and the word stays unmarked
                        // unless another instance opens it.
                        _automation.State = 4;
                        _logger.Info(string.Format("Glossary dialog did NOT open.  Try next instance of {0}", _currentgwr.Word));
                        break;
                    }
                    var word = string.Empty;
                    try
                    {
                        var wordToUse = word = Book.Glossary.WordText.GetText().ToLower();
                        //find similar key - if exact key not found
                        if (!_processedGlossaryWords.ContainsKey(word))
                        {
                            foreach (KeyValuePair<string, bool> entry in _processedGlossaryWords)
                            {
                                // Example: the dialog shows "berry", which is not a key, so
                                // tempWord becomes "berr" and a key "berries" that contains it is
                                // chosen. When several keys match, the last one enumerated wins.
                                var tempWord = word;
                                if (tempWord.EndsWith("y"))
                                {
                                    tempWord = tempWord.Substring(0, tempWord.Length - 1);
                                }
                                if (entry.Key.Contains(word) || entry.Key.Contains(tempWord))
                                {
                                    wordToUse = entry.Key;
                                }
                            }
                        }
                        // When no key matched, the dialog text itself is added here as a new key
                        // set to true.
                        _processedGlossaryWords[wordToUse] = true;
                        if (_automation.Verbose) { _logger.Info(string.Format("Glossary Word [{0}] processed", word)); }
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Exception: [{0}] {1}", word, e.Message));
                    }                    
                    _logger.Info(string.Format("Glossary Word {0} processed", Book.Glossary.WordText.GetText()));
                    // Closing is a click, so _clicked is refreshed for the throttle and the step
                    // is negated to -5.
                    _clicked = _dateTime.Now;
                    _automation.Controller.ClickOnSprite(Book.Glossary.GlossaryGraphics.CloseGlossary);
                    _automation.State *= -1;
                    break;
                // Steps 6 to 8 click the left corner curl and then the right corner curl twice.
                // Only step 8 adds 2 to _page.
                case 6:
                    _clicked = _dateTime.Now;
                    _automation.Controller.ClickOnSprite(Book.PageGraphics.LeftCornerCurl);
                    _automation.State *= -1;
                    break;
                case 7:
                    _clicked = _dateTime.Now;
                    _automation.Controller.ClickOnSprite(((SimplePassageGraphics)Book.PageGraphics).RightCornerCurl);
                    _automation.State *= -1;
                    break;
                case 8:
                    _clicked = _dateTime.Now;
                    _automation.Controller.ClickOnSprite(((SimplePassageGraphics)Book.PageGraphics).RightCornerCurl);
                    _automation.State *= -1;
                    _page += 2;
                    break;
                case 10:
                    //Check if all glossary words were clicked on
                    foreach (KeyValuePair<string,bool> entry in _processedGlossaryWords)
                    {
                        // Each word still false is logged separately and fails the test, and the
                        // step advances either way.
                        if (!entry.Value)
                        {
                            _logger.Error(string.Format("Glossary Word never clicked on: {0}", entry.Key));
                            _passed = false;
                        }
                    }
                    _automation.State += 1;
                    break;
                case 11:
                    // _passed is replaced by whatever VerifyFlowAtEnd returns for the current
                    // result, and that value is both logged and posted.
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                    _automation.PostFinalResult(_passed);
                    _automation.State += 1;
                    break;
                case 12:
                    // The step is not changed here, so each further call runs AutomationLetsGo
                    // again.
                    _automation.AutomationLetsGo(this);
                    break;
                // Step -1 waits here until ScreenshotDone moves the step counter on.
                case -1:
                    break;
                // Any step without a case ends up here and turns automation off.
                default:
                    _automation.Controller.DisableAutomation();
                    break;
            }
        }

        /// <summary>
        /// Pairs a glossary word with the first rect of one instance on a page. As a value type,
        /// list Contains and Remove compare it by both fields.
        /// </summary>
        public struct GlossaryWord
        {
            public string Word;
            public QuaviTix.Rect Rect;
        }
        
        public void ClickOnWord(GlossaryWord glossaryRect)
        {
            // Clicks the centre of the rect: a TopLeft of (100, 40) with width 60 and height 20
            // gives (130, 50). Setting _clicked makes ProcessPage wait 800 ms before the next
            // positive step.
            Point targetPoint = new Point(glossaryRect.Rect.TopLeft.X + (glossaryRect.Rect.Width / 2), glossaryRect.Rect.TopLeft.Y + (glossaryRect.Rect.Height / 2));
            _logger.Info(string.Format("Clicking on word: {0} at {1}", glossaryRect.Word, targetPoint));
            _clicked = _dateTime.Now;
            _automation.Controller.ClickOnPoint(targetPoint);
        }
        
        
	    void SetFlow()
        {
            // Fills _automation.Flow with the "state.0" entries expected for this DataSet. For
            // example, DataSet 4 adds 1.0, 2.0, 5.0, 8.0, 9.0, 10.0, 11.0 and 12.0. The ranges do
            // not overlap, so at most one block runs, and a DataSet outside all of them adds
            // nothing. Datasets 1 and 2 leave out 10.0 and 11.0.
            if (DataSet == 1 || DataSet == 2)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 2));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 12));
            }

            if (DataSet >= 3 && DataSet <= 5)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 2));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
				_automation.Flow.Add(string.Format("{0}.0", 10));
				_automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
            }

            // Datasets 1001 to 1025 pass through state 3 instead of 2. The 2001 to 2025 and 3001
            // to 3025 blocks below pass through state 4 and have identical lists.
            if (DataSet >= 1001 && DataSet <= 1025)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 3));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 10));
                _automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
            }

            if (DataSet >= 2001 && DataSet <= 2025)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 10));
                _automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
            }

            if (DataSet >= 3001 && DataSet <= 3025)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 10));
                _automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
            }
		}
	}
}
