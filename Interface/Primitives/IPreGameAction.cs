/*
 * Runs a pre-game step; caching media for given language sets returns a status flag.
 */
using QuaviTix;
using QuaviTix.Tasks;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IPreGameAction
    {
        bool NewLanguage { get; set; }
        void Start();
        bool CacheMediaAndGetStatus(HashSet<Language> cachableLanguages, HashSet<Language> newLanguages);
    }
}
