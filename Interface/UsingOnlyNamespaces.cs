// Namespaces of the interface layer that the code names in using directives but that hold no
// types: nothing from them is used, so they are declared empty here to let those using
// directives resolve. A namespace that later gets types moves out of this list. Names that are
// also type names are left out, since a namespace of that name would hide the type from code
// inside Imagine.Interface.

namespace Imagine.Interface.Achievements
{
}

namespace Imagine.Interface.Activities
{
}

namespace Imagine.Interface.Adapter.Activity
{
}

namespace Imagine.Interface.Adapter.BusinessModels.GenericContainer
{
}

namespace Imagine.Interface.Adapter.Environment
{
}

namespace Imagine.Interface.Add_Ins
{
}

namespace Imagine.Interface.Animations.Movements
{
}

namespace Imagine.Interface.Api
{
}

namespace Imagine.Interface.Assessment
{
}

namespace Imagine.Interface.Assessment.Arguments
{
}

namespace Imagine.Interface.Assessment.Items
{
}

namespace Imagine.Interface.AssessmentData
{
}

namespace Imagine.Interface.AssetLibraries
{
}

namespace Imagine.Interface.Assets
{
}

namespace Imagine.Interface.Assets.Interactive3D
{
}

namespace Imagine.Interface.Authorization
{
}

namespace Imagine.Interface.Avatar
{
}

namespace Imagine.Interface.AvatarComponents
{
}

namespace Imagine.Interface.Base
{
}

namespace Imagine.Interface.BaseClasses
{
}

namespace Imagine.Interface.Basic
{
}

namespace Imagine.Interface.Classes
{
}

namespace Imagine.Interface.Collections
{
}

namespace Imagine.Interface.Commands
{
}

namespace Imagine.Interface.Common
{
}

namespace Imagine.Interface.Communication
{
}

namespace Imagine.Interface.Completion
{
}

namespace Imagine.Interface.Config
{
}

namespace Imagine.Interface.ContentLoader
{
}

namespace Imagine.Interface.ContentManager
{
}

namespace Imagine.Interface.Context
{
}

namespace Imagine.Interface.ContextHelp
{
}

namespace Imagine.Interface.Controller
{
}

namespace Imagine.Interface.Controllers
{
}

namespace Imagine.Interface.Controls
{
}

namespace Imagine.Interface.Copier
{
}

namespace Imagine.Interface.Core
{
}

namespace Imagine.Interface.Cursors
{
}

namespace Imagine.Interface.DI
{
}

namespace Imagine.Interface.Data
{
}

namespace Imagine.Interface.Data.InfoBundle
{
}

namespace Imagine.Interface.Data.NarrativeProvider
{
}

namespace Imagine.Interface.DataBoundClasses
{
}

namespace Imagine.Interface.DataBoundClasses.AudioTagBundle
{
}

namespace Imagine.Interface.DataSet
{
}

namespace Imagine.Interface.DataTypes
{
}

namespace Imagine.Interface.Dataset
{
}

namespace Imagine.Interface.Desktop
{
}

namespace Imagine.Interface.Display
{
}

namespace Imagine.Interface.Domain
{
}

namespace Imagine.Interface.Drawables
{
}

namespace Imagine.Interface.Effects
{
}

namespace Imagine.Interface.Engine
{
}

namespace Imagine.Interface.Entities
{
}

namespace Imagine.Interface.Error
{
}

namespace Imagine.Interface.Event.Args
{
}

namespace Imagine.Interface.Event.EventTypes
{
}

namespace Imagine.Interface.Event.EventTypes.Video
{
}

namespace Imagine.Interface.Events.Args
{
}

namespace Imagine.Interface.Exceptions
{
}

namespace Imagine.Interface.Executable
{
}

namespace Imagine.Interface.Execution
{
}

namespace Imagine.Interface.ExtensionMethods
{
}

namespace Imagine.Interface.Extensions
{
}

namespace Imagine.Interface.Factories.States
{
}

namespace Imagine.Interface.Feedback
{
}

namespace Imagine.Interface.Flow
{
}

namespace Imagine.Interface.Flowchart
{
}

namespace Imagine.Interface.FrameworkProxy
{
}

namespace Imagine.Interface.Generic
{
}

namespace Imagine.Interface.GenericForms
{
}

namespace Imagine.Interface.Geometry
{
}

namespace Imagine.Interface.Globalization
{
}

namespace Imagine.Interface.Globals
{
}

namespace Imagine.Interface.Gui
{
}

namespace Imagine.Interface.Helpers
{
}

namespace Imagine.Interface.Helpers.Error
{
}

namespace Imagine.Interface.Hosting
{
}

namespace Imagine.Interface.Hosting.Events
{
}

namespace Imagine.Interface.IExtensions
{
}

namespace Imagine.Interface.IO.Input
{
}

namespace Imagine.Interface.Images
{
}

namespace Imagine.Interface.InfoConditioning
{
}

namespace Imagine.Interface.InputDevices
{
}

namespace Imagine.Interface.Interfaces
{
}

namespace Imagine.Interface.Layout
{
}

namespace Imagine.Interface.Loaders
{
}

namespace Imagine.Interface.Localization
{
}

namespace Imagine.Interface.Log
{
}

namespace Imagine.Interface.LogUtilities
{
}

namespace Imagine.Interface.Logging
{
}

namespace Imagine.Interface.Logic
{
}

namespace Imagine.Interface.Logical.TextRendering
{
}

namespace Imagine.Interface.ManagedComponents
{
}

namespace Imagine.Interface.Maps
{
}

namespace Imagine.Interface.Media.Swf.Native
{
}

namespace Imagine.Interface.Media.Voiceover
{
}

namespace Imagine.Interface.MediaNames
{
}

namespace Imagine.Interface.Mercury
{
}

namespace Imagine.Interface.Messenger
{
}

namespace Imagine.Interface.Misc
{
}

namespace Imagine.Interface.Model
{
}

namespace Imagine.Interface.Monitoring
{
}

namespace Imagine.Interface.Net
{
}

namespace Imagine.Interface.Notification
{
}

namespace Imagine.Interface.Numerics
{
}

namespace Imagine.Interface.Objects
{
}

namespace Imagine.Interface.Operation
{
}

namespace Imagine.Interface.Parser
{
}

namespace Imagine.Interface.Parsing
{
}

namespace Imagine.Interface.Pel
{
}

namespace Imagine.Interface.Personalization
{
}

namespace Imagine.Interface.Presenters
{
}

namespace Imagine.Interface.Presets
{
}

namespace Imagine.Interface.Profiler
{
}

namespace Imagine.Interface.Recording
{
}

namespace Imagine.Interface.Rectangles
{
}

namespace Imagine.Interface.Remote
{
}

namespace Imagine.Interface.Reporting
{
}

namespace Imagine.Interface.RequestAndResponse
{
}

namespace Imagine.Interface.RequestAndResponse.Factory
{
}

namespace Imagine.Interface.Resolution
{
}

namespace Imagine.Interface.ResourceManagement.LostCause
{
}

namespace Imagine.Interface.RewardSchemes
{
}

namespace Imagine.Interface.RichComponents
{
}

namespace Imagine.Interface.SceneObjects
{
}

namespace Imagine.Interface.Scenes
{
}

namespace Imagine.Interface.Scripting
{
}

namespace Imagine.Interface.Service
{
}

namespace Imagine.Interface.Service.PinService
{
}

namespace Imagine.Interface.Services
{
}

namespace Imagine.Interface.Services.Pel
{
}

namespace Imagine.Interface.Services.RestCommunication
{
}

namespace Imagine.Interface.Session
{
}

namespace Imagine.Interface.Sets
{
}

namespace Imagine.Interface.Settings
{
}

namespace Imagine.Interface.Simulation
{
}

namespace Imagine.Interface.Source
{
}

namespace Imagine.Interface.Specifications
{
}

namespace Imagine.Interface.Sprites.Containers
{
}

namespace Imagine.Interface.Sprites.DrawingElements
{
}

namespace Imagine.Interface.Sprites.Extensions
{
}

namespace Imagine.Interface.Sprites.Spine
{
}

namespace Imagine.Interface.Sprites.UnityImages
{
}

namespace Imagine.Interface.StateChange
{
}

namespace Imagine.Interface.StateManagement
{
}

namespace Imagine.Interface.Stateful
{
}

namespace Imagine.Interface.StaticData
{
}

namespace Imagine.Interface.Strings
{
}

namespace Imagine.Interface.Support
{
}

namespace Imagine.Interface.Survey
{
}

namespace Imagine.Interface.Symbols
{
}

namespace Imagine.Interface.T1Data
{
}

namespace Imagine.Interface.TestResults.Enum
{
}

namespace Imagine.Interface.Timing
{
}

namespace Imagine.Interface.Tools
{
}

namespace Imagine.Interface.Tools.Logging
{
}

namespace Imagine.Interface.Tools.PortableDOT
{
}

namespace Imagine.Interface.Tracker
{
}

namespace Imagine.Interface.Tracker.Events
{
}

namespace Imagine.Interface.Transition
{
}

namespace Imagine.Interface.Tutorials
{
}

namespace Imagine.Interface.Tutoring
{
}

namespace Imagine.Interface.Tween
{
}

namespace Imagine.Interface.Tweening
{
}

namespace Imagine.Interface.UIElements
{
}

namespace Imagine.Interface.Unity.Framework
{
}

namespace Imagine.Interface.Unity3D
{
}

namespace Imagine.Interface.Unity3D.Activities
{
}

namespace Imagine.Interface.UserData
{
}

namespace Imagine.Interface.Util
{
}

namespace Imagine.Interface.Util.Loaders
{
}

namespace Imagine.Interface.Utils.Animation
{
}

namespace Imagine.Interface.Utils.Processor
{
}

namespace Imagine.Interface.Validator
{
}

namespace Imagine.Interface.Widgets.UserConfirmationScreens
{
}

namespace Imagine.Interface.Xml
{
}

namespace Imagine.Interface.Zones
{
}
