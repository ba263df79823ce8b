using System;
using System.Collections.Generic;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;

namespace Uniject
{
    /// <summary>
    /// A grid of options, one of which is selected. Each option is a value and the text shown
    /// for it. SelectionChanged fires when SelectedIndex changes to a different index.
    /// </summary>
    public class SelectionList : GuiObject
    {
        private int _selectedIndex;

        public SelectionList(IList<Tuple<object, string>> options)
        {
            GuiObjectType = GuiObjectType.SelectionList;
            Options = options;
            Columns = 1;
        }

        public event EventHandler<PopupWindowSelectionChangedEventArgs> SelectionChanged;

        public IList<Tuple<object, string>> Options { get; set; }

        public int Columns { get; set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;

                var handler = SelectionChanged;
                if (handler != null)
                {
                    handler(this, new PopupWindowSelectionChangedEventArgs { SelectedIndex = value });
                }
            }
        }
    }
}
