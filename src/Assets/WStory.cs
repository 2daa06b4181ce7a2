/*
 * Story window whose picture slides in from PicShift units to the right over 0.4 seconds when
 * opened and slides back out when closed. SetText fills the title and body text and fits each.
 */
using UnityEngine;
using UnityEngine.UI;

public class WStory : WBase {

    [SerializeField] private Image Pic;

    Vector3 PicPos;
    float PicShift = 1.5f;

    protected override void Start()
    {
        base.Start();

        // The resting position is recorded after base.Start, then the picture is offset to the
        // right and tweened back to it.
        PicPos = Pic.transform.position;
        Pic.transform.position = new Vector3(PicPos.x + PicShift, PicPos.y);
        LeanTween.moveX(Pic.gameObject, PicPos.x, 0.4f).setEaseInOutSine();
    }
    
    public void SetText(string _title, string _text)
    {
        // The first Text child receives the title and the second the body.
        Text t = gameObject.GetComponentsInChildren<Text>()[0];
        t.text = _title;
        FitText(t);
        t = gameObject.GetComponentsInChildren<Text>()[1];
        t.text = _text;
        FitText(t);
    }

    public override void Close()
    {
        // The slide-out tween starts before base.Close runs.
        LeanTween.moveX(Pic.gameObject, PicPos.x + PicShift, 0.4f).setEaseInOutSine();
        base.Close();
    }
}
