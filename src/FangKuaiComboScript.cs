/*
 * Keeps a running combo total, shows it in the Num text and slides the panel in and out with a
 * DOTween sequence. Update resets the total once more than 3 seconds pass without another
 * addCombo.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FangKuaiComboScript : MonoBehaviour
{
    // Use this for initialization
    Text numText;
    void Start()
    {
        numText = this.transform.Find("Num").GetComponent<Text>();
    }

    float time;
    int comboCount;
    bool needPlay;
    // Update is called once per frame
    public void Update()
    {
        if (needPlay)
        {
            return;
        }
        time += Time.deltaTime;
        if (time > 3)
        {
            time = 0;
            comboCount = 0;
        }
    }

    Sequence mySequence;
    public void addCombo(int count)
    {
        // E.g. addCombo(2) then addCombo(3) within 3 seconds shows 5, while a call after the quiet
        // period counts up from zero again.
        comboCount += count;
        needPlay = true;
        time = 0;
        play(comboCount);
    }
    public void play(int comboCount)
    {
        numText.text = comboCount + string.Empty;
        if (mySequence != null)
        {
            mySequence.Kill();
        }
        mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOLocalMoveX(400, 0.2f).SetEase(Ease.InQuart));//前进
        mySequence.AppendInterval(1);//停滞1秒
        mySequence.Append(transform.DOLocalMoveX(679, 0.2f).SetEase(Ease.InQuart));//后退
        needPlay = false;
    }
}
