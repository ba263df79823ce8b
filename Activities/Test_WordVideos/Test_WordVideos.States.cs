namespace Imagine.Activities.Test_WordVideos
{
    public partial class Test_WordVideos
    {
        /// <summary>
        /// The WordVideos state numbers: 1 introduction, 2 choose videos, 3 play, 4 reward and
        /// 5 the closing booster cue before leaving.
        /// </summary>
        public static class States
        {
            public const int Introduction_Warmup = 1;
            public const int ChooseNVideos = 2;
            public const int PlayVideos = 3;
            public const int Reward = 4;
            public const int LetsGo = 5;
        }
    }
}
