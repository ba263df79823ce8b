 
 /// <summary>
 /// Student data. This is the student's booster bits, rewards available and levels. JSON payloads do exist and will be updated and edited
 /// to reflect the latest client->server and server->client data dependencies.JSON payloads are passed in and out of a class called the
 /// NetClient.
 /// </summary>
public interface IStudentData 
{
	/// <summary>
	/// Raised when the student data download has finished, with whether it succeeded.
	/// </summary>
	event System.EventHandler<SuccessArgs> OnDownloadComplete;

	/// <summary>
	/// Raised whenever the booster bit count changes.
	/// </summary>
	event System.Action OnBoosterBitsChanged;

	/// <summary>
	/// A teacher or sales-demo user rather than a student: no student data is downloaded.
	/// </summary>
	bool IsTeacherOrDemoUser { get; }

	/// <summary>
	/// The student's current amount of booster bits.
	/// </summary>
	int BoosterBits { get; }

	/// <summary>
	/// The student's current experience.
	/// </summary>
	int XP { get; }

	/// <summary>
	/// The student's current level.
	/// </summary>
	int Level { get; }

	/// <summary>
	/// Has the student arrived at the museum earning a reward payout?
	/// </summary>
	bool EarnedRewardVisit { get; }

	/// <summary>
	/// Zero if this is the first activity, 1.0 is a juuust-before-transition indicator
	/// </summary>
	/// <value>The percentage.</value>
	float PercentageOfNextLevelCompleted { get; }

	/// <summary>
	/// Zero if this is the first activity, 1.0 is a juuust-before-transition indicator
	/// </summary>
	/// <value>The percentage.</value>
	float PercentageOfMuseumVisitCompleted { get; }

	/// <summary>
	/// The last successful communication between the client and server, yes or no? This will help let the client know
	/// when it's a safe time to communicate with the remote server.
	/// </summary>
	bool SuccessfullyDownloaded { get; }

	/// <summary>
	/// If the student has just now gained a boosterbit level.
	/// </summary>
	bool StudentGainedLevel { get;  }

	/// <summary>
	/// The size of the level up booster bit collect (10 is a good number; easy for math migrations for visits). Knowing
	/// this threshold value will help the client know when the student has gained a level up animation.
	/// </summary>
	int LevelUpThreshold { get; }

	/// <summary>
	/// The size of the visit to the museum. How many booster bits till a new visit bonus? Also indicates how often a client
	/// will play a drop animation for student's earnings.
	/// </summary>
	int RewardsThreshold { get; }

	/// <summary>
	/// Has the student finished the jungle habitat tutorial instructions?
	/// </summary>
	bool JungleHabitatTutorialFinished { get; set; }

	/// <summary>
	/// Has the student finished the tutorial instructions for the reward system?
	/// </summary>
	bool RewardSystemTutorialFinished { get; set; }

	/// <summary>
	/// How many bananas were loaded to the scene?
	/// </summary>
	int BananasLoaded { get; set; }

	/// <summary>
	/// Called when the reward timer has elapsed, or the student clicks on "choose_rewards", this method will interpret how many new booster bits have
	/// been added to the booster bit count, how many new xp have been added to the xp counter, if a level up has occurred, if a rewards threshold has
	/// been attained, and will store the results in various formats. This parsing will be utilized by the client to correctly render and animate the
	/// student's progression.
	/// </summary>
	void ArrivedAtRewards ();

	/// <summary>
	/// Must be called just before ArrivedAtRewards is called. This correctly parses the payloads to accommodate the server->client 
	/// data dependencies.
	/// </summary>
	void AddNewBoosterBits(int bitsToAdd);

	/// <summary>
	/// Refunds a given number of old booster bits to the student's account. Used when a student is loaded into the museum without receiving rewards. (Refresh, back button, etc).
	/// </summary>
	void RefundOldBoosterBits(int bitsToAdd);

	/// <summary>
	/// Removes a given number of OLD booster bits from the pool and transfers them to ActivityRewards. This only ADDS count to ActivityRewards, and is used when the student plays a "free-play" activity.
	/// </summary>
	/// <param name="bitsToRemove">Amount to transfer.</param>
	void RemoveBoosterBits(int bitsToRemove);

	/// <summary>
	/// Sets the booster bit count. Using the syntax SET because it won't add to the 
	/// existing count, but [over]write the current count.
	/// </summary>
	void OverwriteBoosterBitsAndXP(int boosterBits, int xp);

	/// <summary>
	/// Saves the student data.
	/// </summary>
	void SaveChanges();

	/// <summary>
	/// Clear this instance. Used to reset all the current student progress.
	/// </summary>
	void Clear();

	/// <summary>
	/// Logs a student's progress.
	/// </summary>
	void Debug();
}
