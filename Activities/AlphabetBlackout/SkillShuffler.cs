/*
 * Drills a list of skill strings in shuffled order, putting each skill back in the queue after
 * every answer until it reaches a streak of MinCorrect correct answers or has been assessed
 * MaxIncorrect times. The constructor shuffles a copy of the targets into a queue. Callers loop
 * while MoreTargetsToAssess, take a skill with GetNextTarget, then report the answer with
 * RecordSkill, which updates the shared counters and decides whether to queue that skill again.
 * MasteredFirstTries stays true only for skills never answered wrong, and it feeds the mastered
 * and non-mastered lists.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Interface.Factory;

namespace Imagine.Activities.AlphabetBlackout
{
    public class SkillShuffler
    {
        private bool _gotAllCorrect;

        public List<string> Targets { get; set; }
        private Queue<string> TargetQueue { get; set; }
        public Dictionary<string, int> NumTimesCorrect { get; private set; }
        public Dictionary<string, int> NumTimesAssessed { get; private set; }
        public Dictionary<string, bool> MasteredFirstTries { get; private set; }
        public int MinCorrect { get; private set; }
        public int MaxIncorrect { get; private set; }

        public bool MoreTargetsToAssess
        {
            get
            {
                return this.TargetQueue.Count > 0;
            }
        }

        public bool GotAllCorrect
        {
            get
            {
                return this._gotAllCorrect;
            }
        }

        public bool MasteredAnySkills
        {
            get
            {
                // True when at least one skill has never been answered wrong.
                return this.MasteredFirstTries.Where((skill) => { return skill.Value; }).Select((skill) => { return skill.Key; }).Any();
            }
        }

        public SkillShuffler(IRandomFactory randomFactory, List<string> targetSkills, int minCorrect = 3, int maxIncorrect = 5)
        {
            this.Targets = targetSkills;
            this.MinCorrect = minCorrect;
            this.MaxIncorrect = maxIncorrect;
            // Each skill starts with zero counts and counts as mastered until its first wrong
            // answer. Duplicate entries in targetSkills make ToDictionary throw.
            this.NumTimesCorrect = targetSkills.ToDictionary((value) => { return value; }, (value) => { return 0; });
            this.NumTimesAssessed = targetSkills.ToDictionary((value) => { return value; }, (value) => { return 0; });
            this.MasteredFirstTries = targetSkills.ToDictionary((value) => { return value; }, (value) => { return true; });
            this.TargetQueue = new Queue<string>(targetSkills.Count);
            #region Shuffle SkillTargets
            // The shuffle runs on a copy, so the caller's list, kept as Targets, is never passed
            // to Shuffle.
            var shuffledList = new List<string>(targetSkills.Count);
            shuffledList.AddRange(targetSkills);
            shuffledList.Shuffle(randomFactory);
            foreach (var skill in shuffledList)
            {
                this.TargetQueue.Enqueue(skill);
            }
            #endregion

            // The first wrong answer in RecordSkill clears this, and nothing sets it back.
            this._gotAllCorrect = true;
        }

        public string GetNextTarget()
        {
            // Queue.Dequeue throws InvalidOperationException on an empty queue, so check
            // MoreTargetsToAssess first.
            return this.TargetQueue.Dequeue();
        }

        public void RecordSkill(string skill, bool gotCorrect)
        {
            #region Increment Skill Counters
            if (!gotCorrect)
            {
                this._gotAllCorrect = false;
            }
            // A skill that is not one of the constructor's targets throws KeyNotFoundException
            // here.
            this.NumTimesAssessed[skill]++;
            if (gotCorrect)
            {
                this.NumTimesCorrect[skill]++;
            }
            else
            {
                // A wrong answer resets the streak, so MinCorrect correct answers must then be
                // earned in a row again.
                this.NumTimesCorrect[skill] = 0;
                this.MasteredFirstTries[skill] = false;
            }
            #endregion
            #region Repeat Target Skill, If Not Yet Mastered
            // The test uses total assessments, not wrong answers. With the defaults 3 and 5, the
            // answers correct, wrong, correct, correct, correct give streaks 1, 0, 1, 2, 3; the
            // fifth assessment meets both limits and the skill is not queued again. Three correct
            // answers in a row stop it after three assessments.
            if (this.NumTimesCorrect[skill] != this.MinCorrect && this.NumTimesAssessed[skill] < this.MaxIncorrect)
            {
                this.TargetQueue.Enqueue(skill);
            }
            #endregion
        }

        public List<string> GetMasteredSkills()
        {
            return this.MasteredFirstTries.Where((masteredSkill) => { return masteredSkill.Value; }).Select((masteredSkill) => { return masteredSkill.Key; }).ToList();
        }

        public List<string> GetNonMasteredSkills()
        {
            return this.MasteredFirstTries.Where((masteredSkill) => { return !masteredSkill.Value; }).Select((masteredSkill) => { return masteredSkill.Key; }).ToList();
        }
    }
}
