using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A glossary word of a book and the pages it applies to; no pages means every page.
    /// </summary>
    public class GlossaryEntryData
    {
        public string Word { get; set; }
        public List<int> Pages { get; set; } = new List<int>();
    }
}
