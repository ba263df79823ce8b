/*
 * Lets tests read the draggable ordered text items as a list.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Components
{
    public interface IDragToOrderForTest
    {
        List<DraggableOrderedText> TextList();
    }
}
