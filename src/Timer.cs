/*
 * Runs the level clock shown on the HUD and turns it into a 0 to 3 star score against the current
 * level's target time plus a bonus for the selected mode. Reset must run before a round to restore
 * the stars and pick the bonus, because Start only zeroes the clock.
 */
using UnityEngine;

public class Timer : SingletonBehaviour<Timer>
{
    public UILabel timerMesh;

    public UISprite star1;
    public UISprite star2;
    public UISprite star3;

    public float guiTime = 0;
    int roundedSeconds = 0;
    public int displaySeconds = 0;
    public int displayMinutes = 0;

    public int score = 3;

	public float funAddTime = 30;
	public float kidsAddTime = 60;
	public float babyAddTime = 1000;
	
	float _additionalTime = 0;

    void Start()
    {
        guiTime = 0;
    }
    
    void Update()
    {
        guiTime += Time.deltaTime;
        // The int cast truncates first, so 59.9 seconds shows as 59.
        roundedSeconds = Mathf.CeilToInt((int)guiTime);

		displaySeconds = roundedSeconds % 60;
		displayMinutes = roundedSeconds / 60;
		
		float calculatedTargetTime = SingletonBehaviour<GameManager>.instance.targetTimes[SingletonBehaviour<GameManager>.instance.currentLevel] + _additionalTime;
		
		// With a target of 60 seconds, three stars last until 60, two until 105, one until 150,
		// then none; stars only come back through Reset.
		if (guiTime >= calculatedTargetTime)
        {
            star3.enabled = false;
            score = 2;
        }

        if (guiTime >= (calculatedTargetTime + 45))
        {
            star2.enabled = false;
            score = 1;
        }

        if (guiTime >= (calculatedTargetTime + 90))
        {
            star1.enabled = false;
            score = 0;
        }

        timerMesh.text = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds) + " SEC";
    }

    public void Reset()
    {
        score = 3;
        guiTime = 0;
        star1.enabled = true;
        star2.enabled = true;
        star3.enabled = true;
		
		switch(SingletonBehaviour<GameManager>.instance.selectedMode)
		{
		case GameManager.GameModes.normal:
			_additionalTime = 0;
			break;
		
		case GameManager.GameModes.fun:
			_additionalTime = funAddTime;
			break;
			
		case GameManager.GameModes.kids:
			_additionalTime = kidsAddTime;
			break;
			
		case GameManager.GameModes.baby:
			_additionalTime = babyAddTime;
			break;
		}
    }
}
