/*
 * An activity module that also exposes an identifier and its clickable sprites keyed by name.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FluentReader {
    public interface IAutomationActivityModule : IActivityModule, IDisposable {
        IDictionary<string, ISprite> Clickables { get; }
        string ModuleID { get; }
    }
}
