/*
 * Uses the Image fill as a countdown bar that drains after startCountDown and refills after
 * endCountDown. Start must have run first, since it caches the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class FangKuaiCountDownScript : MonoBehaviour
{
    #region Private Fields
    private double countDownTime = 5;
    private Image imageProcess;
    private bool startStatus = false;
    private GameScript gameScript;

    #endregion

    #region Public Methods

    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        imageProcess = this.transform.GetComponent<Image>();
    }

    public void Update()
    {
        if (startStatus)
        {
            if (imageProcess.fillAmount > 0)
            {
                // Drains 1/countDownTime per second, so the default 5 empties the bar in 5
                // seconds; a time given to endCountDown applies to the next drain.
                imageProcess.fillAmount -= (float)((1 / countDownTime) * (Time.deltaTime));
            }
        }
        else
        {
            if (imageProcess.fillAmount < 1)
            {
                // Refills at 2 per second, so an empty bar is full again in half a second.
                imageProcess.fillAmount += (float)(2 * (Time.deltaTime));
            }
        }
    }

    public void startCountDown()
    {
        imageProcess.fillAmount = 1;
        startStatus = true;
    }

    public void endCountDown(double countDownTime, int countDownStage)
    {
        this.countDownTime = countDownTime;
        startStatus = false;
    }

    #endregion
}
