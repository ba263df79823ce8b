using UnityEngine;

namespace Imagine.Automation.Interface
{
        /// <summary>
        /// Used to check if we are using automation
        /// </summary>
        public interface IAutomationDetector
        {       
            /// <summary>
            /// Returns true if the Technology is in automation mode
            /// </summary>
            bool IsAutomation { get; }

            /// <summary>
            /// Returns true if the Technology is in a test level
            /// </summary>
            bool IsTest { get; }

            /// <summary>
            /// Used to disable the automation GUI
            /// </summary>
            bool IsGUIMode { get; set; }

            /// <summary>
            /// Used to make transitions between screens instantaneous for automation speeding up tests.
            /// </summary>
            bool IsFastMode { get; }
        }
}
