/*
 * Holds the fixed content for one comic-building round, selected by an integer dataset number. The
 * constructor switches on that number and fills all seven public properties at once: two Point
 * values built from integer pairs, an integer pair for LeftTextPoint, two line strings, a list of
 * two distractor strings and a list of three prop names. Only the sixteen multiples of three from
 * 3 to 48 are recognised, and any other number leaves every property at its default. Each
 * construction allocates fresh lists, so one instance's lists can be changed without touching
 * another's.
 */
using QuaviTix;
using System.Collections.Generic;
namespace Imagine.Activities.CreateAComic
{
	/// <summary>
	/// Plain data holder whose properties all have public setters, so any caller can replace the
	/// values the constructor set.
	/// </summary>
	public class CreateAComicData
	{
		// Property declarations
        public Point FirstPoint
        {
          // FirstPoint's second integer is 170 in every dataset; its first is 325 in most, 280 for
          // datasets 3 and 42, and 360 for datasets 21 and 45.
          get; 
          set;     
        }
        /// <summary>
        /// LeftTextPoint always has 62 as its second integer; only the first varies, from 33
        /// (dataset 36) to 110 (dataset 9).
        /// </summary>
        public Point LeftTextPoint
        {
          get; 
          set;     
        }
        /// <summary>
        /// FirstText holds the opening line of each dataset's exchange, and SecondText holds the
        /// reply that goes with it.
        /// </summary>
        public string FirstText
        {
          get; 
          set;     
        }
        /// <summary>
        /// SecondPoint's second integer is 170 in every dataset except 48, where it is 210; its
        /// first is 520 in most cases, 440 for datasets 24 and 27, 480 for 42 and 500 for 30.
        /// </summary>
        public Point SecondPoint
        {
          get; 
          set;     
        }
        public string SecondText
        {
          get; 
          set;     
        }
        public List<string> DistractorText
        {
          get; 
          set;     
        }
        /// <summary>
        /// Every dataset gets exactly three prop names, and whole lists recur (datasets 15 and 21,
        /// datasets 6 and 24). Single names also appear in several lists, such as "duster" in 6, 12
        /// and 24.
        /// </summary>
        public List<string> PropsList
        {
          get; 
          set;     
        }
		

        /// <summary>
        /// The constructor does no validation. A value such as 0, -3 or 4 produces an object whose
        /// strings and lists are null and whose Point properties hold Point's default, so callers
        /// must pass a recognised number or handle those values.
        /// </summary>
        public CreateAComicData(int dataset)
        {
            // There is no default branch, so an unmatched dataset number falls through silently
            // instead of throwing.
            switch (dataset)
            {
                // Each case assigns all seven properties and ends with break, so no dataset
                // inherits values from another.
                case 3:
                    FirstPoint = new Point(280, 170);
                    LeftTextPoint = new Point(80, 62);
                    FirstText = "It's nice to meet you.";
                    SecondPoint = new Point(520, 170);
                    SecondText = "It's nice to meet you, too.";
                    DistractorText = new List<string> { "That was awesome.", "Sorry." };
                    PropsList = new List<string> { "hat2", "lizard", "eagle" };
                    break;
                case 6:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(48, 62);
                    FirstText = "What are you going to do?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "I'm going to work.";
                    DistractorText = new List<string> { "What's your name?", "These are my friends." };
                    PropsList = new List<string> { "broom", "duster", "dust_pan" };
                    break;
                case 9:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(110, 62);
                    FirstText = "How are you?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "I'm fine, thank you.";
                    DistractorText = new List<string> { "I'm catching the ball.", "Not much." };
                    PropsList = new List<string> { "space_helmet", "spaceship", "little_alien" };
                    break;
                case 12:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(95, 62);
                    FirstText = "What's he doing?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "He's sleeping.";
                    DistractorText = new List<string> { "Thank you very much.", "How about you?" };
                    PropsList = new List<string> { "duster", "clock", "flower_vase" };
                    break;
                case 15:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(95, 62);
                    FirstText = "How old are you?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "I am thirteen years old.";
                    DistractorText = new List<string> { "I'm from China.", "You're welcome." };
                    PropsList = new List<string> { "car", "umbrellas", "newspaper" };
                    break;
                case 18:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(48, 62);
                    FirstText = "What colors do you have?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "I have blue and yellow.";
                    DistractorText = new List<string> { "How are you?", "I'm exercising." };
                    PropsList = new List<string> { "drawing_pad", "drawing", "easel" };
                    break;
                // Uses the same prop names as dataset 15, but a new list instance is built here
                // rather than shared.
                case 21:
                    FirstPoint = new Point(360, 170);
                    LeftTextPoint = new Point(83, 62);
                    FirstText = "Where is the library?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "Turn right.";
                    DistractorText = new List<string> { "He's sleeping.", "I don't like it." };
                    PropsList = new List<string> { "car", "umbrellas", "newspaper" };
                    break;
                // SecondPoint's first integer drops to 440 here and in dataset 27, instead of the
                // 520 most datasets use.
                case 24:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(75, 62);
                    FirstText = "Where's your picture?";
                    SecondPoint = new Point(440, 170);
                    SecondText = "Here it is.";
                    DistractorText = new List<string> { "Have a nice day.", "I'm from China." };
                    PropsList = new List<string> { "broom", "duster", "dust_pan" };
                    break;
                case 27:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(58, 62);
                    FirstText = "What's your favorite fruit?";
                    SecondPoint = new Point(440, 170);
                    SecondText = "Apples are my favorite fruit.";
                    DistractorText = new List<string> { "Please show me where it is.", "What color do you like?" };
                    PropsList = new List<string> { "apple_basket", "orangebanana_basket", "butterflies" };
                    break;
                case 30:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(78, 62);
                    FirstText = "What's the problem?";
                    SecondPoint = new Point(500, 170);
                    SecondText = "I don't like it.";
                    DistractorText = new List<string> { "How many do you want?", "Twenty-one." };
                    PropsList = new List<string> { "hat1", "hat2", "hat3" };
                    break;
                case 33:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(100, 62);
                    FirstText = "What time is it?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "It's 11:00.";
                    DistractorText = new List<string> { "Who are they?", "It's a lemon." };
                    PropsList = new List<string> { "11_clock", "pizza", "ice_cream" };
                    break;
                case 36:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(33, 62);
                    FirstText = "What would you like to drink?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "I'll have water.";
                    DistractorText = new List<string> { "One hundred and one.", "This is where I live." };
                    PropsList = new List<string> { "flower_vase", "pizza", "cup" };
                    break;
                case 39:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(88, 62);
                    FirstText = "What day is today?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "Today is Friday.";
                    DistractorText = new List<string> { "It's 12:00.", "Yesterday was Thursday." };
                    PropsList = new List<string> { "butterflies", "car", "eagle" };
                    break;
                case 42:
                    FirstPoint = new Point(280, 170);
                    LeftTextPoint = new Point(100, 62);
                    FirstText = "Where are you?";
                    SecondPoint = new Point(480, 170);
                    SecondText = "I'm in Canada.";
                    DistractorText = new List<string> { "This is a calendar.", "I'd like a large pizza." };
                    PropsList = new List<string> { "little_snowman", "ski_poles", "pillow" };
                    break;
                case 45:
                    FirstPoint = new Point(360, 170);
                    LeftTextPoint = new Point(56, 62);
                    FirstText = "How much does this cost?";
                    SecondPoint = new Point(520, 170);
                    SecondText = "Thirty dollars.";
                    DistractorText = new List<string> { "Yes.", "Where are you?" };
                    PropsList = new List<string> { "candy_jar", "scarf", "winter_hat" };
                    break;
                case 48:
                    FirstPoint = new Point(325, 170);
                    LeftTextPoint = new Point(88, 62);
                    FirstText = "What's the matter?";
                    // This is the only dataset where SecondPoint's second integer differs from
                    // 170.
                    SecondPoint = new Point(520, 210);
                    SecondText = "My arm hurts.";
                    DistractorText = new List<string> { "Surprise.", "This is a week." };
                    PropsList = new List<string> { "ball", "sidewalk_chalk", "lizard" };
                    break;
            }
        }
	}	
}
