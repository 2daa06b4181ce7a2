/*
 * Rebuilds the finished mosaic from Reg.Matrix as a grid of Image cells and animates it in and out
 * of the summary. Show builds the grid, then fades it in, shrinks it to a third and moves it up.
 * Hide fades, shrinks and moves it further in 0.25 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class WSummaryPicture : MonoBehaviour
{
    Image CellBase;
    CanvasGroup PictureCG;

    void Create()
    {
        // The first child Image serves as the cell template and is hidden until used.
        CellBase = GetComponentInChildren<Image>();
        PictureCG = GetComponent<CanvasGroup>();
        PictureCG.alpha = 0f;

        CellBase.gameObject.SetActive(false);

        for (int i = 0; i < Reg.Matrix_X; i++)
        {
            for (int j = 0; j < Reg.Matrix_Y; j++)
            {
                // Cells with value 0 get no image.
                if (Reg.Matrix[i, j] == 0)
                    continue;

                // Cell (0, 0) reuses the template itself, and every other filled cell is a copy of
                // it.
                Image pic = i == 0 && j == 0 ? CellBase : Instantiate(CellBase, gameObject.transform);
                pic.gameObject.SetActive(true);

                // Columns run right from CellsOffX and rows run downward from CellsOffY. For
                // example, with CellSize 0.5 and CellsOffX 1, column 2 lands at x = 2.
                float posX = ScreenMosaics.CellSize * i + ScreenMosaics.Self.CellsOffX;
                float posY = -(ScreenMosaics.CellSize * j) + ScreenMosaics.Self.CellsOffY;

                pic.transform.position = new Vector2(posX, posY);

                // The matrix value picks the cell's sprite from imagesCells.
                pic.sprite = ScreenMosaics.Self.imagesCells[Reg.Matrix[i, j]];
            }
        }
    }

    public void Show()
    {
        Create();
        Tween.value(0f, 1f, 1f, LeanTweenType.easeInOutSine, SetAlpha);
        Tween.scale(gameObject, new Vector3(0.33f, 0.33f), 2.5f, 0f, LeanTweenType.easeInBack, LeanTweenType.once, null, null);
        // The move starts after a 1 second delay, while the fade and scale tweens have already
        // begun.
        Tween.move(gameObject, new Vector3(0.05f, 2.75f), 1.4f, 1f, LeanTweenType.easeInOutSine, null, null);
    }

    public void Hide()
    {
        // PictureCG is fetched again because Create, which first sets it, may not have run.
        PictureCG = GetComponent<CanvasGroup>();  
        Tween.value(1f, 0f, 0.25f, LeanTweenType.easeInOutSine, SetAlpha);
        Tween.scale(gameObject, new Vector3(0.2475f, 0.2475f), 0.25f, 0f, LeanTweenType.easeInOutSine, LeanTweenType.once, null, null);
        Tween.move(gameObject, new Vector3(0.0f, 2.6f), 0.25f, 0f, LeanTweenType.easeInSine, null, null);
    }

    protected void SetAlpha(float _alpha)
    { PictureCG.alpha = _alpha; }
}
