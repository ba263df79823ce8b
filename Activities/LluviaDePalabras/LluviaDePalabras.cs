/*
 * Configures the falling-words game as a Spanish version with its own speeds, five fixed fall
 * lanes and a theme picked from the dataset number. Theme choice in
 * InitializeMovingObjectBackgrounds and InitializeBackgroundGraphics uses the same DataSet % 3
 * test, so falling objects and background always match.
 */
using Imagine.Activities.JuegoDePalabras;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;

namespace Imagine.Activities.LluviaDePalabras
{
    [ActivityVisibility(ReleaseLevel.Pre, ReleaseVisibility.Inclusive)]
    [ProductFeature(Product.EspanolI)]
    public class LluviaDePalabras : JuegoDePalabras.JuegoDePalabras
    {
        public LluviaDePalabras(ActivityDependencies dependencies, IProgressTimerFactory progressTimerFactory, 
            ISpanishRewardScreenFactory rewardFactory) : base(dependencies, progressTimerFactory, rewardFactory)
        {
            // Also stored in this class's RewardFactory after the base constructor has run, then
            // the base activity's media set is registered.
            RewardFactory = rewardFactory;
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("JuegoDePalabras"));
        }

        protected override void SetUp()
        {
            NumCopiesOfWords = 7;
            NumExtraCorrectAnswers = 2;
            TextYValue = -282;
            FontSize = 40;
            TopSpeed = 700;
            MinSpeed = 900;
            MovingObjectRate = 15;
            SpeedUpRate = 55;
            SpeedRange = 100;
            // Five lanes 150 apart starting above the screen at y -320; each ending point has the
            // same x at y 600, so every object falls straight down its lane.
            StartingPoints = new[]
                      {
                          new Point(-10, -320),
                          new Point(140, -320),
                          new Point(290, -320),
                          new Point(440, -320),
                          new Point(590, -320)
                      };
            EndingPoints = new[]
                               {
                                   new Point(-10, 600),
                                   new Point(140, 600),
                                   new Point(290, 600),
                                   new Point(440, 600),
                                   new Point(590, 600)
                               };
        }

        protected override void InitializeMovingObjectBackgrounds()
        {
            // DataSet % 3 gives 1 for rain (1, 4, 7), 2 for stars (2, 5, 8) and 0 for balloons (3,
            // 6). A negative DataSet gives a negative remainder and falls to balloons.
            if ((DataSet % 3) == 1) //rain
            {
                MovingObjectBackgrounds = new[]{"falling_raindrop"};
                // The offset differs per theme graphic: 75 for rain, 150 for stars, 25 for
                // balloons.
                YForegroundOffset = 75;
            }
            else if((DataSet % 3) == 2) //star
            {
                MovingObjectBackgrounds = new[] { "falling_star" };
                YForegroundOffset = 150;
            }
            else  //balloon
            {
                MovingObjectBackgrounds = new[] { "falling_balloon" };
                YForegroundOffset = 25;
            }
        }

        protected override void InitializeBackgroundGraphics()
        {
            // Must use the same remainder test as InitializeMovingObjectBackgrounds so the
            // background matches the falling objects.
            if ((DataSet % 3) == 1) //rain
            {
                Background = InitializeGraphic("background_rain");
            }
            else if ((DataSet % 3) == 2) //star
            {
                Background = InitializeGraphic("background_star");
            }
            else  //balloon
            {
                Background = InitializeGraphic("background_balloon");
            }
            // The banner is set for every theme, after the themed background.
            Textbox = InitializeGraphic("banner");
        }

    }
}
