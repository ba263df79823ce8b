using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Activities;
using Imagine.Interface.Manager;
using Imagine.Interface.Enum;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.UI;

namespace Imagine.Automation
{
    /// <summary>
    /// Interface for the control for automation tools
    /// </summary>
    public interface IAutomationControl
    {
        /// <summary>
        /// Verbose logging from automation
        /// </summary>
        bool Verbose { get; set; }

        /// <summary>
        /// If there is a click eminate from the controller
        /// </summary>
        bool IsProcessingClick { get; }

        /// <summary>
        /// Creates a rectangular mouse indicator for debugging automation.
        /// </summary>
        /// <param name="activity"></param>
        void CreateGrid(Activity activity);

        /// <summary>
        /// Trace all the sprites down to the mouse point in the view
        /// </summary>
        /// <param name="inputPoint"></param>
        /// <param name="layoutManager"></param>
        /// <param name="logLevel"></param>
        void WhatsUnderPoint(Point inputPoint, ILayoutManager layoutManager = null, LoggingLevel logLevel = LoggingLevel.INFO);

        /// <summary>
        /// Adds an on-screen marker that follows the fake mouse, used for debugging like
        /// CreateGrid.
        /// </summary>
        void CreateMouseIndicator(Activity activity);

        /// <summary>
        /// When using paths this preped the path
        /// </summary>
        /// <param name="path"></param>
        void PreparePath(PathInfo path);

        /// <summary>
        /// When using paths, this takes the predefined set of points and moves the mouse around them
        /// </summary>
        /// <param name="currentPoint"></param>
        /// <param name="parent"></param>
        /// <param name="path"></param>
        /// <param name="step"></param>
        /// <param name="autowalk"></param>
        /// <returns></returns>
        bool WalkPath(ref Point currentPoint, IGraphic parent, PathInfo path, float step = 2.0f, bool autowalk = true);

        /// <summary>
        /// Auto walk the mouse point from one point to another
        /// </summary>
        /// <param name="start"></param>
        /// <param name="dest"></param>
        /// <param name="step"></param>
        /// <param name="autowalk"></param>
        /// <returns></returns>
        bool WalkToPoint(ref Point start, Point dest, float step = 2.0f, bool autowalk = true);

        /// <summary>
        /// Enables fake mouse and keyboard control for automation.
        /// </summary>
        void EnableAutomation();

        /// <summary>
        /// Disables fake mouse and keyboard control for automation.
        /// </summary>
        void DisableAutomation();

        /// <summary>
        /// Is the mouse around pressed or not.
        /// </summary>
        /// <param name="buttonid"></param>
        /// <returns></returns>
        bool IsMouseButtonPressed(int buttonid = 0);

        bool IsMouseButtonPressed(MouseButtons button);

        bool IsMouseButtonPressed(MouseButton button);

        /// <summary>
        /// Releases the mouse button
        /// </summary>
        /// <param name="buttonid"></param>
        /// <param name="overrideProcessingFlag"></param>
        void ReleaseMouseButton(int buttonid = 0, bool overrideProcessingFlag = false);

        void ReleaseMouseButton(MouseButtons button, bool overrideProcessingFlag = false);

        void ReleaseMouseButton(MouseButton button, bool overrideProcessingFlag = false);

        void ReleaseMouseButton(AutomationMouseButton button, bool overrideProcessingFlag = false);

        /// <summary>
        /// Logs where the sprite lands in screen coordinates, for diagnosing clicks that miss.
        /// </summary>
        void LogSpriteScreenLocation(ISprite sprite);
        

        /// <summary>
        /// -- Sends an absolute point to be converted to a screenPoint and then to be sent 
        /// to the Essential2D library in order to update the MousePosition
        /// </summary>
        /// <param name="location"></param>
        void SetMousePosition(Point location);

        /// <summary>
        /// Gets the current location of the mouse
        /// </summary>
        /// <param name="point"></param>
        /// <returns> point converted to screenspace</returns>
        Point GetMouseLocation(Point point);

        /// <summary>
        /// Visually marks the sprite's location within the activity for debugging.
        /// </summary>
        void ShowSpriteLocation(Activity activity, ISprite sprite);

        /// <summary>
        /// Like ShowSpriteLocation, but it also returns the centre point it marked, so the result
        /// can feed ClickOnPoint.
        /// </summary>
        Point ShowSpriteCenter(Activity activity, ISprite sprite);

        /// <summary>
        /// Traces the sprite within the activity, for debugging which sprite is being targeted.
        /// </summary>
        void TraceSprite(Activity activity, ISprite sprite);


        /// <summary>
        /// Grab the center of a sprite (If the sprite is a text it grabs the actual text center) and 
        /// apply any x or y offsets
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <returns></returns>
        Point GetCenterPoint(ISprite sprite, float xoffset = 0.0f, float yoffset = 0.0f);

        /// <summary>
        /// Click on a point
        /// </summary>
        /// <param name="p"></param>
        /// <param name="sprite"></param>
        void ClickOnPoint(Point p, ISprite sprite = null, int mouseButton = 0);

        /// <summary>
        /// Attempt to find the center of a sprite and move the mouse to that position
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="findCenter"></param>
        /// <param name="buttonid"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <param name="maxFindSteps"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        Point ClickOnSprite(ISprite sprite, bool findCenter = false, int buttonid = 0, float xoffset = 0.0f, float yoffset = 0.0f, int maxFindSteps = 10, Activity a = null, int waitTime = 0, bool testEndCoordinates = false, bool forceAutomationGUITest = false);

        Point ClickOnSprite(ISprite sprite, bool findCenter, AutomationMouseButton button, int delayMilliSeconds = 0);

        /// <summary>
        /// Automation helper inputs for the mouse to flip a page over
        /// </summary>
        /// <param name="page"></param>
        /// <param name="activity"></param>
        /// <param name="auto"></param>
        /// <param name="processState"></param>
        /// <param name="offSet">Y offset Y</param>
        /// <returns></returns>
        bool PageTurn(IGraphic page, Activity activity, IAutomation auto, int processState = -1, int offSet = 0);

        /// <summary>
        /// Send a character key to the keyboard input
        /// </summary>
        /// <param name="key"></param>
        /// <param name="eventType"></param>
        void SendKey(char key, KeyboardEvent eventType = KeyboardEvent.Changed);

        /// <summary>
        /// Send a key code to the keyboard input
        /// </summary>
        /// <param name="key"></param>
        /// <param name="eventType"></param>
        void SendKey(KeyCode key, KeyboardEvent eventType = KeyboardEvent.Changed);

        /// <summary>
        /// Send a string to the keyboard input
        /// </summary>
        /// <param name="str"></param>
        /// <param name="eventType"></param>
        void SendString(string str, KeyboardEvent eventType = KeyboardEvent.Changed);
        
        /// <summary>
        /// If the sprite has a location on the physical screen
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        bool IsOnScreen(IGraphic image);
    }
}
