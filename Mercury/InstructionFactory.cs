/*
 * Lazily builds one jungle habitat instruction player from the injected services and caches it.
 * The constructor only stores the services. The first GetInstructionPlayer call gets a message box
 * and a 2D info-dialog audio source, and later calls return that same object.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
    /// <summary>
    /// creates jungle habitat instruction objects
    /// </summary>
    public class InstructionFactory:IInstructionFactory
    {
        #region fields

        private IAudioSourceFactory _audioSourceFactory;
        private IAudioSourceManager _audioSourceManager;
        private IMessageBoxFactory _messageBoxFactory;
        private ITimerFactory _timerFactory;
        private ILogger _logger;

        /// <summary>
        /// Stays null until the first GetInstructionPlayer call, then holds the instance that every
        /// later call returns.
        /// </summary>
        private JungleHabitatInstruction _instruction;

        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public InstructionFactory(IAudioSourceFactory audioSourceFactory, IAudioSourceManager audioSourceManager,
                                  IMessageBoxFactory messageBoxFactory,
                                  ITimerFactory timerFactory, ILogger logger)
        {
            _audioSourceFactory = audioSourceFactory;
            _audioSourceManager = audioSourceManager;
            _messageBoxFactory = messageBoxFactory;
            _timerFactory = timerFactory;
            _logger = logger;
        }

        /// <summary>
        /// creates the jungle habitat instruction object
        /// </summary>
        public IInstruction GetInstructionPlayer()
        {
            // Only the first call creates a message box and audio source, so later calls share
            // them.
            if (_instruction == null)
            {
                var message = _messageBoxFactory.GetMessageBox();               
                _instruction = new JungleHabitatInstruction(_audioSourceManager, message, _timerFactory, _logger,
                                                            _audioSourceFactory.Get2DAudioSource(AudioSourceType.InfoDialog));
            }

            return _instruction;
        }
    }
}
