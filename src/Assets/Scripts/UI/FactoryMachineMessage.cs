/*
 * Shows a machine's construction countdown as hh:mm:ss with a progress slider, or a completion
 * message once the remaining time is negative. Start hides both until setCompleteConstruction is
 * called.
 */
using UnityEngine;

public class FactoryMachineMessage : MonoBehaviour {

    [SerializeField]
    UILabel constructionMessageObj; 
    [SerializeField]
    UISlider remainTimeSlider;
    [SerializeField]
    GameObject completeMessageObj;

    void Start()
    {
        constructionMessageObj.gameObject.SetActive(false);
        completeMessageObj.SetActive(false);
    }

    void Update()
    {

    }

    /// <summary>
    /// A remainTime of 0 still counts as building and shows 00:00:00. The slider shows the elapsed
    /// share: needTimes 100 with 25 remaining gives 0.75.
    /// </summary>
    public void setCompleteConstruction(int remainTime, int needTimes)
    {
        if (remainTime < 0)
        {
            constructionMessageObj.gameObject.SetActive(false);
            completeMessageObj.SetActive(true);
        }
        else
        {
            completeMessageObj.SetActive(false);
            constructionMessageObj.gameObject.SetActive(true);
            int resultTimeSec = remainTime % 60;
            int resultTimeMin = remainTime / 60;
            int resultTimehour = resultTimeMin / 60;
            resultTimeMin %= 60;


            string hour = resultTimehour.ToString("00");
            string min = resultTimeMin.ToString("00");
            string sec = resultTimeSec.ToString("00");

            string resultStr = hour + ":" + min + ":" + sec;
            constructionMessageObj.text = resultStr;
            remainTimeSlider.value = (needTimes - remainTime) / (float)needTimes;

        }
    }
}
