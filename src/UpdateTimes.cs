/*
 * Keeps three wall-clock timers that persist between sessions: a food stock that refills up to 5
 * as time passes, an 8-hour quest slot, and a streak of consecutive login days. Start loads the
 * saved stamps and counts. After that, DoUpdate runs once a second and calls FoodTime, QuestTime
 * and LogInTime in that order, and each compares the current local time with a stored
 * LASTTIMEUPDATE. Every stamp and count is written with BinaryFormatter to its own file under the
 * persistent data path and is read back on the next launch. SaveLoginDate must run to close a
 * login day; until it does, LogInTime re-checks the streak on every tick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class UpdateTimes : MonoBehaviour {


	/// <summary>
	/// Stores a moment as separate calendar fields rather than a DateTime. The Serializable
	/// attribute lets BinaryFormatter write the whole object to one file.
	/// </summary>
	[Serializable]
	public class LASTTIMEUPDATE
	{

	public int year;
	
	public int month;
	
	public int day;
	
	public int hours;

	public int minutes;

	public int seconds;

	}

	/// <summary>
	/// FoodTime fills every field as saved minus now, so a past stamp gives negative values, and
	/// then folds them into differneceInSeconds. QuestTime sets only differneceInSeconds, and it
	/// computes it as now minus saved.
	/// </summary>
	[Serializable]
	public class LASTTIMEUPDATEDIFFERENCE
	{

		public int year;
		
		public int month;
		
		public int day;
		
		public int hours;
		
		public int minutes;
		
		public int seconds;

		public int differneceInSeconds;

	}
	public bool updateLoginTime = true;

	/// <summary>
	/// These are the quest-clock totals built by QuestTime. Each counts seconds from the day, hour,
	/// minute and second, plus the month times the days in a month. The year is not included.
	/// </summary>
	public double currentTimeInSeconds;
	public double savedTimeInSeconds;

	/// <summary>
	/// Shows the time left until the next food unit as m:ss, or MAX when food is full.
	/// </summary>
	public Text foodCountingText;

	public Text foodText;
	/// <summary>
	/// Food units, capped at 5. Start, Update and every refill clamp any larger value back to 5.
	/// </summary>
	public int food;
	/// <summary>
	/// Seconds per food unit. FoodTime adds 1 to 5 units when the elapsed time reaches 1 to 5 times
	/// this value.
	/// </summary>
	public int foodTimerInSeconds;

	//save food time
	public LASTTIMEUPDATE lastTimUpdateFood;

	//save login time
	public LASTTIMEUPDATE lastTimUpdateLogIn;
	/// <summary>
	/// Allows one streak increment per SaveLoginDate call. LogInTime clears it after incrementing,
	/// so later ticks on the same day do not count again.
	/// </summary>
	public bool getNextDay = true;

	//save wait quest time
	public LASTTIMEUPDATE lastTimUpdateQuests;

	/// <summary>
	/// Lets at most one refill tier apply before the food stamp is reset.
	/// </summary>
	public bool addFood = true;
	public int currentDay;

	/// <summary>
	/// Set at the end of LoadTime, after every saved stamp whose file exists has been read.
	/// </summary>
	public bool timeLoadDone = false;

	/// <summary>
	/// Holds whole minutes left. The division in FoodTime is between integers, so the fraction is
	/// dropped before the value becomes a float.
	/// </summary>
	float textMinutes;
	float textSeconds;

	/// <summary>
	/// True when today directly follows the saved login day, false after the streak is reset.
	/// </summary>
	public bool nextDay;
	/// <summary>
	/// Consecutive-day streak. It starts at 1 and is set back to 1 when a day is skipped.
	/// </summary>
	public int daysCounter = 1;

	public LASTTIMEUPDATEDIFFERENCE lastTimUpdateDifferenceFood;
	public LASTTIMEUPDATEDIFFERENCE lastTimUpdateDifferenceLogIn;
	public LASTTIMEUPDATEDIFFERENCE lastTimUpdateDifferenceQuests;
	
	/// <summary>
	/// updateFoodTime and updateQuestsTime ask the next tick to restamp and save their clocks.
	/// SaveFoodTime and SaveQuestTime clear them.
	/// </summary>
	public bool updateFoodTime = false;
	public bool updateLogInTime = false;
	public bool updateQuestsTime = false;

	/// <summary>
	/// Stops QuestTime from computing a difference until a quest stamp has been loaded or saved.
	/// </summary>
	bool questTimeLoaded = false;
	public DateTime rewardDate;
	/// <summary>
	/// The food count is clamped and shown before the first tick so the label is right at once. The
	/// repeating DoUpdate then runs every second.
	/// </summary>
	void Start()
	{
		LoadTime ();
		LoadFood ();
		if (food > 5) {
			food = 5;
		}
		foodText.text = food.ToString () + "/5";
		this.InvokeRepeating ("DoUpdate", 0.01f, 1f);
	}
	void Update(){
		if (food > 5) {
			food = 5;		
		}
	}

	/// <summary>
	/// Called once per second. The three clocks are independent of each other and share only the
	/// current time.
	/// </summary>
	void DoUpdate()
	{
		currentDay = System.DateTime.Now.Day;
		FoodTime ();
		QuestTime ();
		LogInTime ();
	
	}
	/// <summary>
	/// Stamps the current time as the login time and re-arms getNextDay. This stops LogInTime's
	/// per-tick re-checks for today and lets the next day's check raise the streak once. The file
	/// holds BinaryFormatter output despite its .xml name.
	/// </summary>
	public void SaveLoginDate()  //PUBLIC
	{
		getNextDay = true;
		lastTimUpdateLogIn.year = System.DateTime.Now.Year;
		
		lastTimUpdateLogIn.month = System.DateTime.Now.Month;
		
		lastTimUpdateLogIn.day = System.DateTime.Now.Day;
		
		lastTimUpdateLogIn.hours = System.DateTime.Now.Hour;

		lastTimUpdateLogIn.minutes = System.DateTime.Now.Minute;

		lastTimUpdateLogIn.seconds = System.DateTime.Now.Second;
		
		BinaryFormatter bf = new BinaryFormatter ();
		
		FileStream file = File.Create (Application.persistentDataPath + "/logInTime.xml");
		
		bf.Serialize (file, lastTimUpdateLogIn);
		
		file.Close ();
	}

	void FoodTime(){
		// Catches changes to food made outside the refill ladder and saves them, so the file
		// matches the displayed count.
		if (foodText.text != food.ToString () + "/5") {
			foodText.text = food.ToString () + "/5";
			SaveFood ();
		}
		//calc the time difference in seconds
		lastTimUpdateDifferenceFood.year = (lastTimUpdateFood.year - System.DateTime.Now.Year);
		
		lastTimUpdateDifferenceFood.month = (lastTimUpdateFood.month - System.DateTime.Now.Month);
		
		lastTimUpdateDifferenceFood.day = (lastTimUpdateFood.day - System.DateTime.Now.Day);
		
		lastTimUpdateDifferenceFood.hours = (lastTimUpdateFood.hours - System.DateTime.Now.Hour);
		
		lastTimUpdateDifferenceFood.minutes = (lastTimUpdateFood.minutes - System.DateTime.Now.Minute);
		
		lastTimUpdateDifferenceFood.seconds = (lastTimUpdateFood.seconds - System.DateTime.Now.Second);

		// Example within one day: saved 10:00:00 and now 10:12:30 give -30 + (-12 × 60) = -750,
		// meaning 750 seconds have passed.
		lastTimUpdateDifferenceFood.differneceInSeconds = (lastTimUpdateDifferenceFood.seconds) +
			(lastTimUpdateDifferenceFood.minutes * 60) +
				(lastTimUpdateDifferenceFood.hours * 3600) +
					(lastTimUpdateDifferenceFood.day * 86400) +
						(lastTimUpdateDifferenceFood.month * ((System.DateTime.DaysInMonth(System.DateTime.Now.Year, System.DateTime.Now.Month) * 86400) +
						(lastTimUpdateDifferenceFood.year * ((System.DateTime.DaysInMonth(System.DateTime.Now.Year, System.DateTime.Now.Month) * 86400) * 12))));
		// The highest multiple of the timer that has been reached wins. With foodTimerInSeconds
		// 300 and 750 s elapsed, 750 is at least 600 but below 900, so 2 units are added and then
		// clamped to 5.
		if (-lastTimUpdateDifferenceFood.differneceInSeconds >= foodTimerInSeconds * 5) {
			if (addFood){
				food = food + 5;
				updateFoodTime = true;

				if(food > 5){
					food = 5;		
				}
				foodText.text = food.ToString() + "/5";
				// Blocks further refills until the timestamp is reset below.
				addFood = false;
				SaveFood();
			}
		}
		else if(-lastTimUpdateDifferenceFood.differneceInSeconds >= foodTimerInSeconds * 4)
		{
			if (addFood){
				food = food + 4;
				updateFoodTime = true;
				if(food > 5){
					food = 5;		
				}
				foodText.text = food.ToString() + "/5";
				addFood = false;
				SaveFood();
			}
		}
		else if(-lastTimUpdateDifferenceFood.differneceInSeconds >= foodTimerInSeconds * 3)
		{
			if (addFood){
				food = food + 3;
				if(food > 5){
					food = 5;		
				}
				foodText.text = food.ToString() + "/5";
				updateFoodTime = true;
				addFood = false;
				SaveFood();
			}
		}
		else if(-lastTimUpdateDifferenceFood.differneceInSeconds >= foodTimerInSeconds * 2)
		{
			if (addFood){
				food = food + 2;
				if(food > 5){
					food = 5;		
				}
				updateFoodTime = true;
				foodText.text = food.ToString() + "/5";
				addFood = false;
				SaveFood();
			}
			
		}
		else if(-lastTimUpdateDifferenceFood.differneceInSeconds >= foodTimerInSeconds)
		{
			if (addFood){
				food = food + 1;
				if(food > 5){
					food = 5;		
				}
				updateFoodTime = true;
				foodText.text = food.ToString() + "/5";
				addFood = false;
				SaveFood();
			}
		}else if((!addFood) && (-lastTimUpdateDifferenceFood.differneceInSeconds == 0))
		{
			addFood = true;
		}
		// Any refill restarts the food clock from the current time; in the example above, it would
		// restart at 10:12:30. A refill while food is already full still restarts the clock.
		if (updateFoodTime == true) {
			lastTimUpdateFood.year = System.DateTime.Now.Year;
			
			lastTimUpdateFood.month = System.DateTime.Now.Month;
			
			lastTimUpdateFood.day = System.DateTime.Now.Day;
			
			lastTimUpdateFood.hours = System.DateTime.Now.Hour;
			
			lastTimUpdateFood.minutes = System.DateTime.Now.Minute;
			
			lastTimUpdateFood.seconds = System.DateTime.Now.Second;
			
			SaveFoodTime ();
			// the next refill and the countdown below count from the new time
			addFood = true;
			lastTimUpdateDifferenceFood.differneceInSeconds = 0;
		}
		// From here on, differneceInSeconds holds the elapsed seconds as a positive number.
		lastTimUpdateDifferenceFood.differneceInSeconds = -lastTimUpdateDifferenceFood.differneceInSeconds;
		// Example: a timer of 300 s with 150 s elapsed leaves 150 s, shown as 2:30. With 65 s
		// left, the zero-padding branch shows 1:05. The minutes shown are clamped to the range 0
		// to 5.
		textMinutes = ((foodTimerInSeconds) - (lastTimUpdateDifferenceFood.differneceInSeconds)) / 60;
		if (textMinutes > 5) {
			textMinutes = 5;		
		}
		if (textMinutes < 0) {
			textMinutes = 0;		
		}
		if ((((foodTimerInSeconds) - (lastTimUpdateDifferenceFood.differneceInSeconds))%60) < 10) {
			
			foodCountingText.text = textMinutes + ":0" + (((foodTimerInSeconds) - (lastTimUpdateDifferenceFood.differneceInSeconds)) % 60);
		} else {
			
			foodCountingText.text = textMinutes + ":" + (((foodTimerInSeconds) - (lastTimUpdateDifferenceFood.differneceInSeconds)) % 60);
		}
		// MAX replaces the countdown whenever the stock is full, even though the clock keeps
		// running.
		if (food == 5) {
			foodCountingText.text = "MAX";
		}
		if (food > 5) {
			food = 5;		
		}
	}
	void QuestTime(){
		if (questTimeLoaded) {
			// Both totals weight the month by the days in one month and the day by 86400. With
			// both stamps in the same month, a stamp of 08:00:00 and a time of 13:47:20 differ by
			// 20840 seconds.
			currentTimeInSeconds = (System.DateTime.Now.Second) +
				(System.DateTime.Now.Minute * 60) +
					(System.DateTime.Now.Hour * 3600) +
						(System.DateTime.Now.Day * 86400) +
							(System.DateTime.Now.Month * (System.DateTime.DaysInMonth (System.DateTime.Now.Year, System.DateTime.Now.Month) * 86400));
			
			savedTimeInSeconds = (lastTimUpdateQuests.seconds) +
				(lastTimUpdateQuests.minutes * 60) +
					(lastTimUpdateQuests.hours * 3600) +
						(lastTimUpdateQuests.day * 86400) +
							(lastTimUpdateQuests.month * (System.DateTime.DaysInMonth (System.DateTime.Now.Year, lastTimUpdateQuests.month) * 86400));
			
			lastTimUpdateDifferenceQuests.differneceInSeconds = (int)(currentTimeInSeconds - savedTimeInSeconds);
		}
		// Restamps and saves when asked. SaveQuestTime then moves the stamp back to the start of
		// its slot.
		if (updateQuestsTime == true) {
			lastTimUpdateQuests.year = System.DateTime.Now.Year;
			
			lastTimUpdateQuests.month = System.DateTime.Now.Month;
			
			lastTimUpdateQuests.day = System.DateTime.Now.Day;
			
			lastTimUpdateQuests.hours = System.DateTime.Now.Hour;
			
			lastTimUpdateQuests.minutes = System.DateTime.Now.Minute;
			
			lastTimUpdateQuests.seconds = System.DateTime.Now.Second;
			
			SaveQuestTime ();
		}
	}
	void LogInTime(){
		if (updateLoginTime == true) {
			//each day       5 day running
			if (lastTimUpdateLogIn.day != System.DateTime.Now.Day) {
				if (lastTimUpdateLogIn.year == System.DateTime.Now.Year) {									
					// When the saved day is not the month's last, the login is consecutive only if
					// today is the next day of the same month, for example saved on the 14th and
					// today the 15th.
					if (lastTimUpdateLogIn.day < System.DateTime.DaysInMonth (lastTimUpdateLogIn.year, lastTimUpdateLogIn.month)) {
						if (lastTimUpdateLogIn.day + 1 == System.DateTime.Now.Day && lastTimUpdateLogIn.month == System.DateTime.Now.Month) {
							// getNextDay makes the increment happen once, even though this branch
							// is reached on every tick until SaveLoginDate runs.
							if (getNextDay) {
								SaveDayCounter();
								getNextDay = false;
								daysCounter++;
							}
							nextDay = true;
						} else {
							daysCounter = 1;
							SaveDayCounter();
							nextDay = false;
						}
					} else if (lastTimUpdateLogIn.day == System.DateTime.DaysInMonth (lastTimUpdateLogIn.year, lastTimUpdateLogIn.month)) {
						// When the saved day is the month's last, the login is consecutive only if
						// today is the 1st of the following month, for example saved on the 30th
						// of a 30-day month.
						if (System.DateTime.Now.Day == 1 && System.DateTime.Now.Month == lastTimUpdateLogIn.month + 1) {
							if (getNextDay) {
								SaveDayCounter();
								getNextDay = false;
								daysCounter++;
							}
							nextDay = true;
						} else {
							SaveDayCounter();
							daysCounter = 1;
							nextDay = false;
						}
					}
				}else if((System.DateTime.Now.Year == (lastTimUpdateLogIn.year + 1)) && (System.DateTime.Now.Month == 1) && (System.DateTime.Now.Day == 1) && (lastTimUpdateLogIn.month == 12) && (lastTimUpdateLogIn.day == 31)){
					if (getNextDay) {
						getNextDay = false;
						SaveDayCounter();
						daysCounter++;
					}
					nextDay = true;
				}else{
					SaveDayCounter();
					daysCounter = 1;
					nextDay = false;
				}				
			}
			// Cleared after one check. The test below sets it again on each tick while the saved
			// day is still not today, so only SaveLoginDate ends the re-checks.
			updateLoginTime = false;
		}
		if (lastTimUpdateLogIn.day != System.DateTime.Now.Day) {
				updateLoginTime = true;
		}
	}


	/// <summary>
	/// Writes the food count as a boxed int, which LoadFood reads back with the matching cast.
	/// </summary>
	void SaveFood(){

		BinaryFormatter bf = new BinaryFormatter();
		
		FileStream file = File.Create(Application.persistentDataPath + "/food.xml"); 
		 
		bf.Serialize(file, food);
		
		file.Close ();
	}

	public void SaveDayCounter(){
		
		BinaryFormatter bf = new BinaryFormatter();
		
		FileStream file = File.Create(Application.persistentDataPath + "/dayCounter"); 
		
		bf.Serialize(file, daysCounter);
		
		file.Close ();
	}

	/// <summary>
	/// Stores today's date at midnight, from DateTime.Date, which LoadRewardDate reads back into
	/// rewardDate.
	/// </summary>
	public void SaveRewardDate(){
		
		BinaryFormatter bf = new BinaryFormatter();
		
		FileStream file = File.Create(Application.persistentDataPath + "/rewardDay"); 
		
		bf.Serialize(file, System.DateTime.Now.Date);
		
		file.Close ();
	}

	/// <summary>
	/// Without the firstRunDone marker, the stock starts full at 5 and the food clock is flagged
	/// for restamping, overriding any saved count. This method does not create the marker.
	/// </summary>
	void LoadFood(){
		if (File.Exists(Application.persistentDataPath + "/food.xml"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			FileStream file = File.Open (Application.persistentDataPath + "/food.xml", FileMode.Open);
			
			food = (int)(bf.Deserialize (file));
			
			file.Close ();
		}
		if (!File.Exists (Application.persistentDataPath + "/firstRunDone")) {
			food = 5;		
			updateFoodTime = true;
		}
	}
	void SaveFoodTime(){
		BinaryFormatter bf = new BinaryFormatter();
		
		FileStream file = File.Create(Application.persistentDataPath + "/foodTime.xml"); 
		
		bf.Serialize(file, lastTimUpdateFood);
		
		file.Close ();

		updateFoodTime = false;
	}
	/// <summary>
	/// Moves the quest stamp back to the start of its 8-hour slot at 0, 8 or 16 o'clock.
	/// DateTime.Hour is always 0 to 23, so one branch always applies. For example, a call at
	/// 13:47:20 saves 08:00:00 of the same day.
	/// </summary>
	void SaveQuestTime(){
				
		if((System.DateTime.Now.Hour >= 0) && (System.DateTime.Now.Hour < 8)){
			lastTimUpdateQuests.hours = 0; 
			lastTimUpdateQuests.minutes = 0;
			lastTimUpdateQuests.seconds = 0;
			
			lastTimUpdateQuests.day = System.DateTime.Now.Day;
		}else if((System.DateTime.Now.Hour >= 8) && (System.DateTime.Now.Hour < 16)){
			lastTimUpdateQuests.hours = 8;
			lastTimUpdateQuests.minutes = 0;
			lastTimUpdateQuests.seconds = 0;
			
			lastTimUpdateQuests.day = System.DateTime.Now.Day;
		}else if((System.DateTime.Now.Hour >= 16) && (System.DateTime.Now.Hour < 24)){
			lastTimUpdateQuests.hours = 16;
			lastTimUpdateQuests.minutes = 0;
			lastTimUpdateQuests.seconds = 0;
			
			lastTimUpdateQuests.day = System.DateTime.Now.Day;
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		
		FileStream file = File.Create(Application.persistentDataPath + "/questTime.xml"); 
		
		bf.Serialize(file, lastTimUpdateQuests);
		
		file.Close ();

		updateQuestsTime = false;
		// The saved slot has just begun; the next tick measures from it.
		lastTimUpdateDifferenceQuests.differneceInSeconds = 0;
		questTimeLoaded = true;
	}
	public void LoadRewardDate(){
		if (File.Exists(Application.persistentDataPath + "/rewardDay"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			FileStream file = File.Open (Application.persistentDataPath + "/rewardDay", FileMode.Open);
			
			rewardDate = (System.DateTime)(bf.Deserialize (file));
			
			file.Close ();
		}
	}
	/// <summary>
	/// Reads each saved stamp only if its file exists, and a missing file leaves that field as it
	/// was. Loading the quest stamp is what lets QuestTime start computing its difference.
	/// </summary>
	void LoadTime(){
		
		if (File.Exists(Application.persistentDataPath + "/logInTime.xml"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			FileStream file = File.Open (Application.persistentDataPath + "/logInTime.xml", FileMode.Open);

			lastTimUpdateLogIn = (LASTTIMEUPDATE)(bf.Deserialize (file));			

			file.Close ();
		}

		if (File.Exists(Application.persistentDataPath + "/dayCounter"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			FileStream file = File.Open (Application.persistentDataPath + "/dayCounter", FileMode.Open);
			
			daysCounter = (int)(bf.Deserialize (file));
			
			file.Close ();
		}
		LoadRewardDate ();

		if (File.Exists(Application.persistentDataPath + "/foodTime.xml"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			FileStream file = File.Open (Application.persistentDataPath + "/foodTime.xml", FileMode.Open);
			
			lastTimUpdateFood = (LASTTIMEUPDATE)(bf.Deserialize (file));			
			
			file.Close ();
		}
		if (File.Exists(Application.persistentDataPath + "/questTime.xml"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			FileStream file = File.Open (Application.persistentDataPath + "/questTime.xml", FileMode.Open);
			
			lastTimUpdateQuests = (LASTTIMEUPDATE)(bf.Deserialize (file));	
			questTimeLoaded = true;
			file.Close ();
		}
		updateLogInTime = true;
		timeLoadDone = true;
	}
}
