/*
 * Builds letter-recognition rounds whose Letters list holds the correct letter first and the
 * distractors after it. One overload draws four random distractors for a numbered set. The other
 * reads a dataset and queues each assessment's round once per time it is assessed, and
 * NextAssessment hands the rounds out in queue order. The queue, its cursor, the current round and
 * the round-to-audio map are static, so only one dataset is active at a time, and the dataset
 * overload must run before NextAssessment or GetAudios.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Factory;

namespace Imagine.Activities.BuildAMonster
{
    public class BuildAMonsterData
    {
        private static readonly List<string> _upperCaseLetterOrder = new List<string>
        {
            "A", "M", "D", "S", "T", "P", "B", "O", "N", "H", "C", "F", "V", "I", "U", "R", "G", "K", "E", "L", "J", "Y", "W", "Z", "Q", "X"
        };

        private static readonly List<string> _lowerCaseLetterOrder = new List<string>
        {
            "a", "m", "d", "s", "t", "p", "b", "o", "n", "h", "c", "f", "v", "i", "u", "r", "g", "k", "e", "l", "j", "y", "w", "z", "q", "x"
        };

        public string LetterPrefix;

        public List<string> Letters;

        public string CorrectLetter;

        public List<string> BodyPartOrder = new List<string>
        {
            "leg", "body", "arm", "head"
        };

        public List<string> Instruct9Parts = new List<string>
        {
            "Legs", "Body", "Arms", "Head"
        };

        private static int _assessmentNum;

        private static Dictionary<BuildAMonsterData, List<string>> _audios;

        private static BuildAMonsterData _data;

        private static List<BuildAMonsterData> _dataSets;

        private static bool _something;

        /// <summary>
        /// Sets 1 to 26 pick the uppercase letter at that position and sets 27 to 52 pick the
        /// lowercase one; for example, 29 gives num 3 and CorrectLetter "d". Any other value makes
        /// the index lookup throw.
        /// </summary>
        public static BuildAMonsterData SetUpLetters(int dataSet, IRandomFactory randomFactory)
        {
            var buildAMonsterData = new BuildAMonsterData();
            buildAMonsterData.Letters = new List<string>
            {
                "", "", "", "", ""
            };
            List<string> list;
            var num = dataSet;
            if (dataSet > 26)
            {
                num = dataSet - 26;
                buildAMonsterData.LetterPrefix = "";
                list = _lowerCaseLetterOrder.ToList();
                buildAMonsterData.CorrectLetter = _lowerCaseLetterOrder[num - 1];
            }
            else
            {
                buildAMonsterData.LetterPrefix = "capital";
                list = _upperCaseLetterOrder.ToList();
                buildAMonsterData.CorrectLetter = _upperCaseLetterOrder[num - 1];
            }

            // Works on a copy so the static order stays intact, and drops the correct letter so it
            // cannot be drawn as a distractor.
            list.RemoveAt(num - 1);
            buildAMonsterData.Letters[0] = buildAMonsterData.CorrectLetter;
            for (var i = 1; i <= 4; i++)
            {
                // The bound 26 - i matches the list's shrinking count (25, 24, 23, 22), and each
                // pick is removed, so the four distractors are distinct.
                var num2 = randomFactory.Next(26 - i);
                buildAMonsterData.Letters[i] = list[num2];
                list.RemoveAt(num2);
            }

            return buildAMonsterData;
        }

        /// <summary>
        /// Resets all static state, so a new call discards any earlier queue. Only Target[0]
        /// becomes the correct letter, and the audio list stays index-aligned with Letters, target
        /// first.
        /// </summary>
        public static BuildAMonsterData SetUpLetters(SuperLaboratorioDeLetrasDatasetData superData)
        {
            _something = true;
            _dataSets = new List<BuildAMonsterData>();
            _assessmentNum = 0;
            _audios = new Dictionary<BuildAMonsterData, List<string>>();
            foreach (var superLaboratorioDeLetrasAssessmentData in superData.Assessment)
            {
                var buildAMonsterData = new BuildAMonsterData
                {
                    Letters = new List<string>
                    {
                        superLaboratorioDeLetrasAssessmentData.Target[0].Letter
                    }
                };
                var list = new List<string>
                {
                    superLaboratorioDeLetrasAssessmentData.Target[0].Audio
                };
                foreach (var superLaboratorioDeLetrasLetterData in superLaboratorioDeLetrasAssessmentData.Distractors)
                {
                    buildAMonsterData.Letters.Add(superLaboratorioDeLetrasLetterData.Letter);
                    list.Add(superLaboratorioDeLetrasLetterData.Audio);
                }
                buildAMonsterData.CorrectLetter = buildAMonsterData.Letters[0];
                // For the first assessment, Insert(j) on a queue of length j appends, so its
                // copies sit together. Later assessments use InsertData to spread their copies
                // out.
                for (var j = 0; j < superLaboratorioDeLetrasAssessmentData.NumTimesAssessed; j++)
                {
                    if (_something)
                    {
                        _dataSets.Insert(j, buildAMonsterData);
                        continue;
                    }
                    InsertData(buildAMonsterData);
                }
                _something = false;
                _audios.Add(buildAMonsterData, list);
            }
            // An empty Assessment list leaves the queue empty, and this lookup then throws.
            _data = NextAssessment();
            return _data;
        }

        /// <summary>
        /// Inserts the round at the first slot among the first eight where it would not sit beside
        /// another copy of itself. If no such slot exists, or the queue ends before one is found,
        /// the round is appended at the end.
        /// </summary>
        private static void InsertData(BuildAMonsterData monsterData)
        {
            // Example: inserting B into [B, A, A] fails at slot 0 (equal) and at slot 1 (B on the
            // left), then lands at slot 2, giving [B, A, B, A]. Equality here is by reference.
            for (var i = 0; i < 8; i++)
            {
                if (i == _dataSets.Count)
                {
                    break;
                }
                if (i == 0)
                {
                    if (_dataSets[i] != monsterData)
                    {
                        _dataSets.Insert(i, monsterData);
                        return;
                    }
                }
                else if (_dataSets[i - 1] != monsterData && _dataSets[i] != monsterData)
                {
                    _dataSets.Insert(i, monsterData);
                    return;
                }
            }
            _dataSets.Add(monsterData);
        }

        public static BuildAMonsterData NextAssessment()
        {
            // Reading past the end of the queue throws; the queue holds as many rounds as the sum
            // of all NumTimesAssessed counts.
            _data = _dataSets[_assessmentNum];
            _assessmentNum++;
            return _data;
        }

        public List<string> GetAudios()
        {
            // Reads the static current round, so the result belongs to whatever NextAssessment
            // returned last, whichever instance this is called on.
            return _audios[_data];
        }
    }
}
