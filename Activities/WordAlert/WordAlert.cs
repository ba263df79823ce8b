/*
 * A vocabulary activity run as numbered states. State1 loads the pick-screen assets and plays an
 * intro video. State2 lays out two word buttons through SetupPickState, and a press stores the
 * chosen entry in _currentData. State3 shows Mel saying the word and its definition, then lays out
 * three context thumbnails and grows the current one in a cover-flow loop. State4 plays that
 * thumbnail's clip. It then loops back to State3 for the next clip, to State2 for the next word,
 * or on to State5 for the closing audio. Each state switches on StateManager.Interaction, and
 * _currentVideo, _numWordsPlayed and _firstTimeThrough carry progress between states.
 */
using System;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Media;

namespace Imagine.Activities.WordAlert
{
   /// <summary>
   /// Time to use those dictionary skills.
   /// </summary>
   [ProductFeature(Product.Library)]
   [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Allow)]
   public class WordAlert : Activity
   {
      /// <summary>
      /// True until the first word is picked. State2 uses it to choose WA_1_mel over WA_2_mel, and
      /// SetupPickState enables the word buttons only while it is set. Both the button press
      /// handler and State3 clear it.
      /// </summary>
      private bool _firstTimeThrough = true;

      /// <summary>
      /// Counts words whose third context clip has finished; State4 sends the activity to State5
      /// when this reaches 2.
      /// </summary>
      private int _numWordsPlayed;
      /// <summary>
      /// Index, 0 to 2, of the context thumbnail and clip in focus. State3 resets it to 0 for a new
      /// word, State4 advances it after each clip, and DoCoverFlow grows the thumbnail it names.
      /// </summary>
      private int _currentVideo;
      private IGraphic[] _contextVids;
      /// <summary>
      /// Entries loaded in State1 from DataSet; SetupPickState reads one entry per word button, so
      /// indexes 0 and 1 must exist.
      /// </summary>
      private WordAlertData[] _datasetData;
      private WordAlertData _currentData;

      /// <summary>
      /// Mel's prompts: WA_1 on the first pick screen, WA_2 on later ones, WA_3 before the
      /// definition and WA_4 before the clip choice.
      /// </summary>
      private IAudio _wa1Mel;
      private IAudio _wa2Mel;
      private IAudio _wa3Mel;
      private IAudio _wa4Mel;
      private IAudio _wordDefAudio;
      private IAudio _endMel;
      private IAudio _letsGoMel;

      /// <summary>
      /// _melWord is loaded per word in State3; _melSay is created once and reused for every word.
      /// </summary>
      private IAnimation _melWord;
      private IAnimation _melSay;

      private IVideo _introVid;
      private IVideo _contextVid;

      private IText _wordDef;
      private IText _word;
      private IText _wordType;
      private IText[] _words;

      private WordAlertDataProvider _dynamicDataProvider;
      /// <summary>
      /// Re-entry guard around the body of DoCoverFlow.
      /// </summary>
      private bool _locked;
      /// <summary>
      /// Set in State3 interaction 13 and cleared by DoCoverFlow once the focused thumbnail is at
      /// least 370 wide, which ends the repeated interaction 14.
      /// </summary>
      private bool _doingCoverFlow;

      private IGraphic _background, _wordDefBackground, _wordDefBackgroundMask,
         _wordContextBackground, _wordPlayBackground, _melBody, _melHair;
      private IGraphic[] _wordButtons;
      private IGraphic[] _wordButtonsHi;

      /// <summary>
      /// Protected accessors that expose internal sprites, media and the chosen entry to
      /// subclasses.
      /// </summary>
      protected IGraphic[] test_wordButtons { get { return _wordButtons; } }
      protected IGraphic[] test_contextVids { get { return _contextVids; } }
      protected IVideo test_introVid { get { return _introVid; } }
      protected IVideo test_contextVid { get { return _contextVid; } }
      protected WordAlertData test_currentData { get { return _currentData; } }

      public WordAlert( ActivityDependencies dependencies )
         : base ( dependencies )
      {
         // Wraps the base DynamicDataProvider; State1 uses it to fetch the word entries.
         _dynamicDataProvider = new WordAlertDataProvider( DynamicDataProvider );
      }

      /// <summary>
      /// Setup the Word Alert Activity Dialog Controls.
      /// </summary>
      [State( 1 )]
      public void State1()
      {
         // Interaction 0 loads assets, 1 plays the intro, and 2 disposes it and moves to State2.
         switch ( StateManager.Interaction )
         {
            case 0:
               _datasetData = _dynamicDataProvider.GetWordsForDataSetJson( DataSet );
               _wordButtons = new IGraphic[ 2 ];
               _wordButtonsHi = new IGraphic[ 2 ];
               // Asset names are 1-based, so i = 0 loads "word_button1" and "word_button_hi1".
               for ( int i = 0; i < _wordButtons.Length; i++ )
               {
                  _wordButtons[ i ] = InitializeGraphic( "word_button" + ( i + 1 ) );
                  _wordButtonsHi[ i ] = InitializeGraphic( "word_button_hi" + ( i + 1 ) );
               }
               _background = InitializeGraphic( "word_button_background" );
               _wordDefBackground = InitializeGraphic( "word_def_background" );
               _wordDefBackgroundMask = InitializeGraphic( "word_def_background_mask" );
               _wordPlayBackground = InitializeGraphic( "context_vid_play_background" );
               _melBody = InitializeGraphic( "Mel_Body" );
               _melHair = InitializeGraphic( "Mel_Hair" );

               _introVid = InitializeVideo( "word_alert_intro_vid" );
               _wa1Mel = InitializeAudio( "WA_1_mel", AudioType.Tts, AudioRequirement.Mandatory );
               _wa2Mel = InitializeAudio( "WA_2_mel", AudioType.Tts, AudioRequirement.Mandatory );
               _wa3Mel = InitializeAudio( "WA_3_mel", AudioType.Tts, AudioRequirement.Mandatory );
               _wa4Mel = InitializeAudio( "WA_4_mel", AudioType.Tts, AudioRequirement.Mandatory );
               break;

            case 1:
               _introVid.Location = new Point( 0, 0 );
               // The intro is placed at the origin first so that it fills the screen from the
               // top-left.
               StateManager.WaitFor( _introVid.Play() );
               break;

            case 2:
               // The intro is not needed again, so it is disposed before leaving the state.
               _introVid.Dispose();
               StateManager.GoToState( 2 );
               break;

            default:
               // Any interaction number past the last case calls RepeatInteraction.
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State( 2 )]
      public void State2()
      {
         switch ( StateManager.Interaction )
         {
            case 0:
               // Rebuilds the two-word pick screen on every visit, including the return after a
               // first word.
               SetupPickState();
               break;

            case 1:
               // The opening instruction plays only on the first pass. AudioManager_AudioStarted
               // reacts to either clip by making the enabled buttons flash.
               StateManager.WaitFor( _firstTimeThrough ?
                  AudioManager.PlayInstruction( _wa1Mel ) : AudioManager.PlayInstruction( _wa2Mel ) );
               break;

            case 2:
               // Opens input so that a word-button press, handled in SetupPickState, can move to
               // State3.
               EnableUserInput( 15000 );
               break;

            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State( 3 )]
      public void State3()
      {
         switch ( StateManager.Interaction )
         {
            case 0:
               // Starting at 0 makes the context clips for the new word play from the first.
               _currentVideo = 0;
               // Input is disabled and the pick-screen labels and buttons are moved offscreen
               // before the word presentation starts.
               DisableUserInput( true );
               foreach ( var word in _words )
               {
                  word.Location = SpriteConstants.OffscreenLocation;
               }
               foreach ( var button in _wordButtons )
               {
                  button.Location = SpriteConstants.OffscreenLocation;
               }

               if ( _melSay == null )
               {
                  _melSay = InitializeAnimation( "mel_say_anim" );
               }

               // Per-word asset names come from the word passed through RemoveSpaces, so a form X
               // gives "X_vocab_anim" and "mel_X_def_vocab".
               _melWord = InitializeAnimation( _currentData.Word.RemoveSpaces() + "_vocab_anim" );
               _wordDefAudio = InitializeAudio( "mel_" + _currentData.Word.RemoveSpaces() + "_def_vocab", AudioType.Tts,
                  AudioRequirement.Mandatory );


               _firstTimeThrough = false;
               break;

            case 1:
               // An extra language clip "lang_X_vocab" is played and waited on only when the
               // student's L1 and L2 differ.
               if ( Student.L1 != Student.L2 )
               {
                  StateManager.WaitFor( AudioManager.Play(
                     InitializeAudio( "lang_" + _currentData.Word.RemoveSpaces() + "_vocab", AudioType.App,
                        AudioRequirement.Mandatory ) ) );
               }

               _wordDefBackground.Location = new Point( 0, 0 );
               // The definition background shares the pick background's depth, the mask sits at
               // 999, and the definition text later goes to 1000, above the mask.
               _wordDefBackground.ZIndex = _background.ZIndex;

               _wordDefBackgroundMask.Location = new Point( 0, 0 );
               _wordDefBackgroundMask.ZIndex = 999;

               // Long words get a smaller font: up to 15 characters use 32 and a 16-character word
               // uses 28.
               int size = _currentData.Word.Length <= 15 ? 32 : 28;
               _word = InitializeText( _currentData.Word, size );
               _word.TextAlignment = TextAlignment.Center;
               _word.VerticalContentAlignment = VerticalContentAlignment.Middle;
               _word.Width = 262;
               _word.Height = 50;
               _word.Location = new Point( 494, 81 );

               _word.SetHighlightColor( 249, 163, 28 );

               _wordType = InitializeText( _currentData.PartOfSpeech, 18 );
               _wordType.SetColor( 249, 163, 28 );
               _wordType.SetHighlightColor( 255, 255, 255 );
               _wordType.FontFamily = FontFamily.HelveticaNeue;
               _wordType.Width = 138;
               _wordType.Height = 32;
               _wordType.TextAlignment = TextAlignment.Center;
               _wordType.VerticalContentAlignment = VerticalContentAlignment.Middle;
               _wordType.Location = new Point( 605, 168 );
               break;

            case 2:
               // Mel is layered from the background up: body +1, word animation +2 and hair 10
               // above the animation, so the hair covers it.
               _melBody.Location = new Point( 112, 185 );
               _melBody.ZIndex = _background.ZIndex + 1;

               _melWord.Location = new Point( 25, 68 );
               _melWord.ZIndex = _background.ZIndex + 2;

               _melHair.Location = new Point( 89, 105 );
               _melHair.ZIndex = _melWord.ZIndex + 10;
               break;

            case 3:
               StateManager.WaitFor( _melWord.Play() );
               break;

            case 4:
               StateManager.WaitFor( AudioManager.Play( _wa3Mel ) );
               break;

            case 5:
               // The definition text is only built here, after WA_3 has finished, so it appears
               // together with its narration in the next step.
               _wordDef = InitializeText( _currentData.Definition, 20 );
               _wordDef.Width = 217;
               _wordDef.Height = 300;
               _wordDef.SetColor( 255, 255, 255 );
               _wordDef.SetHighlightColor( 245, 192, 126 );
               _wordDef.FontFamily = FontFamily.HelveticaNeue;
               _wordDef.ZIndex = 1000;
               _wordDef.Location = new Point( 515, 230 );
               _wordDef.VerticalContentAlignment = VerticalContentAlignment.Middle;
               break;

            case 6:
               StateManager.WaitFor( AudioManager.Play( _wordDefAudio ) );
               break;

            case 7:
               // _melSay is laid exactly over the word animation, one level higher. The word
               // animation is stopped after the wait is registered, so only the speaking animation
               // runs.
               _melSay.Location = _melWord.Location;
               _melSay.ZIndex = _melWord.ZIndex + 1;
               StateManager.WaitFor( _melSay.Play() );
               _melWord.Stop();
               break;

            case 8:
               _melSay.Location = SpriteConstants.OffscreenLocation;
               // The array is allocated here so that interaction 9 can fill it.
               StateManager.WaitFor( _melWord.Play() );

               _contextVids = new IGraphic[ 3 ];
               break;

            case 9:
               _wordContextBackground = InitializeGraphic( "context_vid_background" );

               // Thumbnail names are 1-based, for example "X_context1_icon" to "X_context3_icon".
               for ( int i = 0; i < 3; i++ )
               {
                  _contextVids[ i ] = InitializeGraphic( _currentData.Word.RemoveSpaces() + "_context" +
                     ( i + 1 ) + "_icon" );
               }

               StateManager.WaitFor( Delay( 2000 ) );
               break;

            case 10:
               _melWord.Location = SpriteConstants.OffscreenLocation;
               _melBody.Location = SpriteConstants.OffscreenLocation;
               _melHair.Location = SpriteConstants.OffscreenLocation;
               break;

            case 11:
               // Swaps the definition backdrop for the context backdrop, placed over _background
               // one level up.
               _wordDefBackground.Location = SpriteConstants.OffscreenLocation;
               _wordDefBackgroundMask.Location = SpriteConstants.OffscreenLocation;
               _wordContextBackground.Location = _background.Location;
               _wordContextBackground.ZIndex = _background.ZIndex + 1;
               break;

            case 12:
                // The texts are moved to the definition's depth of 1000 so they stay above the
                // context backdrop and the thumbnails.
                _word.Location = new Point( 75, 356 );
                _word.FontSize = 30;
                _word.Width = 356;
                _word.Height = 56;
                _word.SetColor( 0, 0, 0 );
                _word.ZIndex = _wordDef.ZIndex;

                _wordType.SetColor( 209, 228, 154 );
                _wordType.Width = 133;
                _wordType.Height = 32;
                _wordType.Location = new Point( 540, 404 );
                _wordType.ZIndex = _wordDef.ZIndex;

                _wordDef.Width = 673;
                _wordDef.Height = 70;
                _wordDef.FontSize = 22;
                _wordDef.Location = new Point( 67, 460 );
                _wordDef.VerticalContentAlignment = VerticalContentAlignment.Middle;

                // One tint instance serves as the highlight effect of all three thumbnails.
                TintEffect overLay = new TintEffect
                {
                    TintColor = new Color( 255, 255, 220 )
                };
                // Thumbnails start in a row at X 42, 286 and 529 with Y 156. Each start point is
                // also stored under "OrigPos".
                _contextVids[ 0 ].Location = new Point( 42, 156 );
                _contextVids[ 0 ].Vars[ "OrigPos" ] = new Point( 42, 156 );
                _contextVids[ 0 ].ZIndex = _background.ZIndex + 3;
                _contextVids[ 0 ].HighlightEffect = overLay;

                _contextVids[ 1 ].Location = new Point( 286, 156 );
                _contextVids[ 1 ].Vars[ "OrigPos" ] = new Point( 286, 156 );
                _contextVids[ 1 ].ZIndex = _background.ZIndex + 3;
                _contextVids[ 1 ].HighlightEffect = overLay;

                _contextVids[ 2 ].Location = new Point( 529, 156 );
                _contextVids[ 2 ].Vars[ "OrigPos" ] = new Point( 529, 156 );
                _contextVids[ 2 ].ZIndex = _background.ZIndex + 3;
                _contextVids[ 2 ].HighlightEffect = overLay;

                // "Index" lets the shared handler find its thumbnail. The handler stops that one
                // flashing, but State4 plays the clip at _currentVideo. Interaction 15 enables
                // only the current thumbnail.
                for ( int i = 0; i < 3; i++ )
                {
                    _contextVids[ i ].Vars[ "Index" ] = i;
                    // All three are reset to 226 by 128. This undoes the cover-flow sizes left
                    // from the previous clip when State4 re-enters at interaction 12.
                    _contextVids[ i ].Resize( 226, 128, true);
                    _contextVids[ i ].Pressed += ( s, e ) =>
                    {
                        ( ( IHighlightable ) _contextVids[ ( int ) ( ( IGraphic ) s ).Vars[ "Index" ] ] ).StopFlashing();
                        StateManager.GoToState( 4 );
                    };
                }
                break;

            case 13:
               _doingCoverFlow = true;
                break;

            case 14:
               // DoCoverFlow calls RepeatInteraction while the focused thumbnail is narrower than
               // 370, so this case runs again until the flag clears and play moves on to 15.
               if ( _doingCoverFlow )
               {
                  DoCoverFlow();
               }
               break;

            case 15:
                ( ( IHighlightable ) _contextVids[ _currentVideo ] ).StartFlashing();
                _contextVids[ _currentVideo ].Enable();
                StateManager.WaitFor( AudioManager.PlayInstruction( _wa4Mel ) );
               break;

            case 16:
               // Input waits for the thumbnail press that moves to State4.
               EnableUserInput( 15000 );
               break;

            default:
                StateManager.RepeatInteraction();
                break;
         }
      }

      [State( 4 )]
      public void State4()
      {
         switch ( StateManager.Interaction )
         {
            case 0:
               // All thumbnails are disabled and hidden; only the current one is shown again
               // below, enlarged to the 668 by 384 video frame at (67, 70).
               DisableUserInput( true );
               for ( int i = 0; i < 3; i++ )
               {
                  _contextVids[ i ].Disable();
                  ( ( IVisibleComponent ) _contextVids[ i ] ).Visible = false;
               }

               _wordContextBackground.Location = SpriteConstants.OffscreenLocation;
               _wordPlayBackground.Location = new Point( 0, 0 );
               _wordDef.Location = new Point( 67, 495 );
               _wordDef.Width = 673;
               _wordDef.Height = 70;
               _wordDef.VerticalContentAlignment = VerticalContentAlignment.Middle;
               _wordType.SetColor( 253, 140, 205 );
               _wordType.Location = new Point( 608, 18 );
               _word.SetColor( 255, 255, 255 );
               _word.Location = new Point( 71, 22 );
               ( ( IVisibleComponent ) _contextVids[ _currentVideo ] ).Visible = true;
               _contextVids[ _currentVideo ].Location = new Point( 67, 70 );
               _contextVids[ _currentVideo ].Resize( 668, 384 );
               // The clip name matches its icon, so _currentVideo 1 loads "X_context2_vid".
               _contextVid = InitializeVideo( _currentData.Word.RemoveSpaces() + "_context" +
                  ( _currentVideo + 1 ) + "_vid" );
               break;

            case 1:
               // The video takes the enlarged thumbnail's place and size, one level above it, and
               // the thumbnail is hidden while the clip plays.
               _contextVid.Location = _contextVids[ _currentVideo ].Location;
               _contextVid.Resize( 668, 384 );
               ( ( IVisibleComponent ) _contextVids[ _currentVideo ] ).Visible = false;
               _contextVid.ZIndex = _contextVids[ _currentVideo ].ZIndex + 1;
               StateManager.WaitFor( _contextVid.Play() );
               break;

            case 2:
               _contextVid.Dispose();
               // After the third clip (index 2) the word screen is cleared and the word counted.
               // The second word leads to State5, and a first word resets the clip index and
               // returns to State2.
               if ( _currentVideo == 2 )
               {
                  _word.Location = SpriteConstants.OffscreenLocation;
                  _wordType.Location = SpriteConstants.OffscreenLocation;
                  _wordDef.Location = SpriteConstants.OffscreenLocation;
                  _wordPlayBackground.Location = SpriteConstants.OffscreenLocation;

                  _numWordsPlayed++;
                  if ( _numWordsPlayed == 2 )
                  {
                     _contextVids[ _currentVideo ].Location = SpriteConstants.OffscreenLocation;
                     StateManager.GoToState( 5 );
                  }
                  else
                  {
                     _contextVids[ _currentVideo ].Location = SpriteConstants.OffscreenLocation;
                     _currentVideo = 0;
                     StateManager.GoToState( 2 );
                  }
               }
               else
               {
                  // The current thumbnail shrinks back, the index advances and all thumbnails
                  // reappear. GoToState(3, 12) resumes at interaction 12, redoing the layout and
                  // cover flow without repeating Mel's presentation.
                  _contextVids[ _currentVideo ].Resize( 226, 128, true);
                  _wordContextBackground.Location = new Point( 0, 0 );
                  _currentVideo++;
                  foreach ( var vid in _contextVids )
                  {
                     ( ( IVisibleComponent ) vid ).Visible = true;
                  }
                  StateManager.GoToState( 3, 12 );
               }
               break;

            default:
                StateManager.RepeatInteraction();
                break;
         }
      }

      [State( 5 )]
      public void State5()
      {
         switch ( StateManager.Interaction )
         {
            case 0:
               _letsGoMel = InitializeAudio( "letsgo", AudioType.Instruction, AudioRequirement.Mandatory );
               // The LetsGo nav button is highlighted while this audio plays and unhighlighted
               // when it stops.
               _letsGoMel.Started += ( o, s ) => NavBar.Highlight( NavBarButton.LetsGo );
               _letsGoMel.Stopped += ( o, s ) => NavBar.Unhighlight( NavBarButton.LetsGo );
               SetupPickState();
               // DataSet 45 and above always ends with WA_10_mel. Otherwise the number is
               // RandomFactory.Next(5) + 5, so a result of 2 picks "WA_7_mel".
               if ( DataSet >= 45 )
               {
                  _endMel = InitializeAudio( "WA_10_mel", AudioType.Tts, AudioRequirement.Mandatory );
               }
               else
               {
                  _endMel = InitializeAudio( "WA_" + ( RandomFactory.Next( 5 ) + 5) + "_mel", AudioType.Tts, AudioRequirement.Mandatory );
               }
               break;

            case 1:
               StateManager.WaitFor( AudioManager.Play( _endMel ) );
               break;

            case 2:
               NavBar.EnableButton( NavBarButton.LetsGo, false );
               NavBar.LegacyShow( false, false );
               // The wait is registered before input is enabled in the same interaction.
               StateManager.WaitFor( AudioManager.PlayInstruction( _letsGoMel ) );
               EnableUserInput( 15000 );
               break;

            default:
                StateManager.RepeatInteraction();
                break;
         }
      }

      /// <summary>
      /// Builds the pick screen: each of the two buttons gets its highlight sprite, a label, an
      /// index, a pronunciation clip and a press handler. Button i = 0 sits at Y 116 and i = 1 at Y
      /// 314. Labels sit 17 pixels lower and highlights 13 pixels up and left.
      /// </summary>
      private void SetupPickState()
      {
         _background.Location = new Point( 0, 0 );
         _words = new IText[ _wordButtons.Length ];
         for ( int i = 0; i < _wordButtons.Length; i++ )
         {
            _wordButtons[ i ].HighlightSprite = _wordButtonsHi[ i ];
            _wordButtons[ i ].Location = new Point( 142, ( i == 0 ) ? 116 : 314 );
            _wordButtons[ i ].ZIndex = 1;

            // The label is created at size 48, then set to 53 below.
            _words[ i ] = InitializeText( _datasetData[ i ].Word, 48 );
            _words[ i ].SetHighlightColor( 255, 132, 0 );
            _words[ i ].FontFamily = FontFamily.HelveticaNeue;
            _words[ i ].TextAlignment = TextAlignment.Center;
            _words[ i ].FontSize = 53;
            _words[ i ].Width = 445;
            _words[ i ].Height = 68;
            _words[ i ].RegPoint = new Point( 0, 0 );
            _words[ i ].Location = new Point( 142, ( i == 0 ) ? 133 : 331 );
            _words[ i ].ZIndex = 1;

            _wordButtons[ i ].HighlightSprite.Location = new Point( 129, ( i == 0 ) ? 103 : 301 );
            // "Index" maps a pressed button back to its _datasetData entry. "audio" holds that
            // word's "mel_X_vocab" clip.
            _wordButtons[ i ].Vars[ "Index" ] = i;
            _wordButtons[ i ].Vars[ "audio" ] = InitializeAudio( "mel_" + _datasetData[ i ].Word.RemoveSpaces() + "_vocab",
               AudioType.Tts, AudioRequirement.Mandatory );
            _wordButtons[ i ].Pressed += ( s, e ) =>
            {
               // A press stops every button and label flashing, records the chosen entry, and
               // disables and grays the pressed button. It then moves to State3.
               for ( int j = 0; j < _wordButtons.Length; j++ )
               {
                  ( ( IHighlightable ) _wordButtons[ j ] ).StopFlashing();
                  ( ( IHighlightable ) _words[ j ] ).StopFlashing();
               }

               _currentData = _datasetData[ ( int ) ( ( ISprite ) s ).Vars[ "Index" ] ];
               _wordButtons[ ( int ) ( ( ISprite ) s ).Vars[ "Index" ] ].Disable();
               _wordButtons[ ( int ) ( ( ISprite ) s ).Vars[ "Index" ] ].Gray();
               _firstTimeThrough = false;
               StateManager.GoToState( 3 );
            };
            // Buttons are enabled here only on the first pass.
            if ( _firstTimeThrough )
            {
               _wordButtons[ i ].Enable();
            }
         }
      }

      /// <summary>
      /// One cover-flow step. It grows the focused thumbnail 16 pixels wider, scaling its height by
      /// the same ratio. The other two share the rest of a 678-pixel width, and all three are
      /// re-laid out. From 226, the focused thumbnail becomes 242 and the others 218. With index 0
      /// in focus the X positions become 42, 302 and 538, each with an 18-pixel gap. Nine steps
      /// take 226 to 370, which stops the loop.
      /// </summary>
      private void DoCoverFlow()
      {
         if( !_locked )
         {
            _locked = true;
            if( _contextVids[ _currentVideo ].Width < 370 )
            {
               double newWidth = ( 678 - ( _contextVids[ _currentVideo ].Width + 16 ) ) / 2;
               foreach ( var vid in _contextVids )
               {
                  if ( ( int ) vid.Vars[ "Index" ] == _currentVideo )
                  {
                     vid.Resize( ( int ) ( vid.Width + 16 ),
                         ( int ) ( vid.Height * ( ( vid.Width + 16 ) / vid.Width ) ), true, true );
                  }
                  else
                  {
                     vid.Resize( ( int ) newWidth,
                         ( int ) ( vid.Height * ( newWidth / vid.Width ) ), true, true );
                  }
               }
               // Each thumbnail is vertically centred on Y 219 by subtracting half its height.
               _contextVids[ 0 ].Location = new Point( 42, 219 - _contextVids[ 0 ].Height / 2 );
               _contextVids[ 1 ].Location = new Point( _contextVids[ 0 ].Location.X +
                  _contextVids[ 0 ].Width + 18, 219 - _contextVids[ 1 ].Height / 2 );
               _contextVids[ 2 ].Location = new Point( _contextVids[ 1 ].Location.X +
                  _contextVids[ 1 ].Width + 18, 219 - _contextVids[ 2 ].Height / 2 );
               // Re-runs the current interaction, State3 case 14, for the next growth step.
               StateManager.RepeatInteraction();
            }
            else
            {
               _doingCoverFlow = false;
            }
            _locked = false;
         }
      }

      public override void AudioManager_AudioStarted( object sender, AudioEventArgs e )
      {
         // When either pick-screen prompt starts, each enabled button that is not already flashing
         // has its highlight re-placed and starts flashing with its label.
         if ( e.Audio.AudioName == "WA_1_mel" || e.Audio.AudioName == "WA_2_mel" )
         {
            for ( int i = 0; i < _wordButtons.Length; i++ )
            {
               if ( _wordButtons[ i ].IsEnabled && !_wordButtons[ i ].IsFlashing )
               {
                  _wordButtons[ i ].HighlightSprite.Location = new Point( 129, ( i == 0 ) ? 103 : 301 );
                  ( ( IHighlightable ) _wordButtons[ i ] ).StartFlashing();
                  ( ( IHighlightable ) _words[ i ] ).StartFlashing();
               }
            }
         }

         // The base handler still runs for every audio start.
         base.AudioManager_AudioStarted( sender, e );
      }
   }
}
