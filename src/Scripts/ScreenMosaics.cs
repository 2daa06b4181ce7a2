using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// One level: covered cells show a colour number, and the offered tile must go on a matching cell.
/// Three mistakes end the level.
/// </summary>
public class ScreenMosaics : ScreenGame {
    [SerializeField] private Sprite[] Tiles;                // наборы клеток, по TilesInSet в наборе
    [SerializeField] private SpriteButton Cell;             // образец клетки
    [SerializeField] private SpriteRenderer Offer;          // предложенная плитка
    [SerializeField] private SpriteButtonBuff[] Buffs;      // собака, лампа, ракета, молоток
    [SerializeField] private ButtonRunMG Bottle;

    /// <summary>
    /// Hides ScreenGame.Self so this type gets its own static instance.
    /// </summary>
    public static new ScreenMosaics Self;
    public static float CellSize = 0.6f;
    public float CellsOffX, CellsOffY;
    public Sprite[] imagesCells;
    public Sprite[] IconsBonuses;

    /// <summary>
    /// Tiles holds sets of 10 sprites; colour digits 0..9 index into one set.
    /// </summary>
    private const int TilesInSet = 10;
    private const int CoinsPerStar = 10;
    private SpriteButton[,] Cells;
    private bool[,] Covered;
    private int OfferColor, Left, Mistakes, Hints, Combo, ComboMax;
    private bool Hammer, Finished;

    protected override void Start() {
        Self = this;
        Reg.PreCaching("ScreenMosaics");
        LoadLevel();
        SetTiles();
        CreateCells();
        Bottle.onComplete = () => {
            foreach (SpriteButtonBuff b in Buffs) {
                b.ChargeBoost();
            }
        };
        base.Start();
        GameTimer.Run();
        NextTile();
    }

    protected override void AfterShow() {
        foreach (SpriteButtonBuff b in Buffs) {
            b.Go();
            if (Reg.ExpertMode) {
                b.Recharge();
            }
        }
        base.AfterShow();
    }

    // картинка уровня: строки через '/', цифра - цвет клетки, 0 - нет клетки
    private void LoadLevel() {
        string text = Encoding.UTF8.GetString(Reg.FileReader.ReadFileBin(Path.Combine(Application.streamingAssetsPath, "levels.txt")));
        // One level per line, with LevelCurrent counting from 1. Every row must be at least as
        // long as the first, and each digit becomes char - '0'.
        string[] rows = text.Split('\n')[Reg.LevelCurrent - 1].Trim().Split('/');
        Reg.Matrix_X = rows[0].Length;
        Reg.Matrix_Y = rows.Length;
        Reg.Matrix = new int[Reg.Matrix_X, Reg.Matrix_Y];
        for (int j = 0; j < Reg.Matrix_Y; j++) {
            for (int i = 0; i < Reg.Matrix_X; i++) {
                Reg.Matrix[i, j] = rows[j][i] - '0';
            }
        }
        // Centres the grid, e.g. 5 columns give CellsOffX = -0.6*4/2 = -1.2.
        CellsOffX = -CellSize * (Reg.Matrix_X - 1) / 2;
        CellsOffY = CellSize * (Reg.Matrix_Y - 1) / 2;
    }

    private void CreateCells() {
        Cells = new SpriteButton[Reg.Matrix_X, Reg.Matrix_Y];
        Covered = new bool[Reg.Matrix_X, Reg.Matrix_Y];
        // Restart also calls this, so every counter resets here.
        Left = Mistakes = Hints = Combo = ComboMax = 0;
        Hammer = Finished = false;
        Cell.gameObject.SetActive(false);
        for (int i = 0; i < Reg.Matrix_X; i++) {
            for (int j = 0; j < Reg.Matrix_Y; j++) {
                if (Reg.Matrix[i, j] == 0) {
                    continue;
                }
                SpriteButton c = Instantiate(Cell, Cell.transform.parent);
                c.name = "cell_" + i + "_" + j;
                c.transform.position = new Vector3(CellSize * i + CellsOffX, -(CellSize * j) + CellsOffY);
                c.parent = gameObject;
                c.onUp = "CellClick";
                // The coordinates travel as an "i j" string to CellClick, which is found by name.
                c.onUpParameter = i + " " + j;
                c.gameObject.SetActive(true);
                Cells[i, j] = c;
                Left++;
                Cover(i, j, true);
            }
        }
    }

    // закрытая клетка тусклая и с номером цвета, открытая - яркая
    private void Cover(int _i, int _j, bool _covered) {
        SpriteButton c = Cells[_i, _j];
        int color = Reg.Matrix[_i, _j];
        c.sprites = new Sprite[] { imagesCells[color] };
        c.GetSprite.sprite = imagesCells[color];
        // Covered cells are multiplied by 0.5 grey, so they show at half brightness.
        c.GetSprite.color = Palette()[color] * (_covered ? new Color(0.5f, 0.5f, 0.5f) : Color.white);
        c.GetComponentInChildren<TextMesh>().text = _covered ? color.ToString() : string.Empty;
        Covered[_i, _j] = _covered;
    }

    private Color[] Palette() {
        // Tileset.y picks the palette: 2 gives ColorsB, 3 gives ColorsD, anything else gives
        // Colors.
        return (int)Reg.Tileset.y == 2 ? Var.ColorsB : (int)Reg.Tileset.y == 3 ? Var.ColorsD : Var.Colors;
    }

    private List<Vector2> CoveredCells(int _color) {
        List<Vector2> list = new List<Vector2>();
        for (int i = 0; i < Reg.Matrix_X; i++) {
            for (int j = 0; j < Reg.Matrix_Y; j++) {
                // A colour of 0 means any colour. Matrix zeros are never covered, so they are
                // never listed.
                if (Covered[i, j] && (_color == 0 || Reg.Matrix[i, j] == _color)) {
                    list.Add(new Vector2(i, j));
                }
            }
        }
        return list;
    }

    // предложить плитку цвета одной из закрытых клеток
    private void NextTile() {
        List<Vector2> covered = CoveredCells(0);
        if (covered.Count == 0) {
            return;
        }
        // The offer is always a colour still present among the covered cells, so a valid move
        // exists.
        Vector2 v = covered[Reg.Rand(covered.Count)];
        OfferColor = Reg.Matrix[(int)v.x, (int)v.y];
        Offer.sprite = imagesCells[OfferColor];
        Offer.color = Palette()[OfferColor];
        Offer.GetComponentInChildren<TextMesh>().text = OfferColor.ToString();
    }

    private void CellClick(string _cell) {
        string[] ij = _cell.Split(' ');
        int i = int.Parse(ij[0]);
        int j = int.Parse(ij[1]);
        if (Finished || !Covered[i, j]) {
            return;
        }
        // The hammer opens any covered cell without counting a combo, and is used up on one click.
        if (Hammer) {
            Hammer = false;
            Reg.SetCursor(Reg.SystemCursor);
        } else if (Reg.Matrix[i, j] != OfferColor) {
            Mistake();
            return;
        } else {
            ComboMax = Mathf.Max(ComboMax, ++Combo);
        }
        Place(i, j);
    }

    private void Place(int _i, int _j) {
        Cover(_i, _j, false);
        Reg.PlaySound("snd_tile");
        // Left counts the covered cells; reaching 0 wins, otherwise a new tile is offered.
        if (--Left == 0) {
            Win();
        } else {
            NextTile();
        }
    }

    private void Mistake() {
        Reg.PlaySound("snd_error");
        Combo = 0;
        // The third mistake ends the level with 0 stars, so Win only ever sees 1..3 stars.
        if (++Mistakes >= 3) {
            Finished = true;
            GameTimer.Pause();
            OpenSummary(0);
        }
    }

    private void Win() {
        Finished = true;
        int stars = 3 - Mistakes;
        int level = Reg.LevelCurrent - 1;
        LevelData old = Achievement.GetLevelData(level);
        LevelData data = old;
        // Best results are kept: max stars and combo, and fewest hints. Old stars of 0 mean never
        // completed, so the current hints are taken. Perfect stays once earned.
        data.stars = Mathf.Max(old.stars, stars);
        data.hints = old.stars == 0 ? Hints : Mathf.Min(old.hints, Hints);
        data.prfct = (old.prfct == 1 || Mistakes == 0) ? 1 : 0;
        data.combo = Mathf.Max(old.combo, ComboMax);
        Achievement.SetLevelData(level, data);
        // Only beating the highest unlocked level unlocks the next one.
        if (Reg.LevelCurrent == Reg.LevelMax) {
            Reg.LevelMax++;
        }
        // Coins are paid on every win, e.g. 2 stars pay 20.
        Reg.Coins.x += stars * CoinsPerStar;
        if (Reg.IsFree) {
            Reg.FreeLevels[level] = 1;
        }
        Reg.SaveGame();
        OpenSummary(stars);
    }

    private void OpenSummary(int _stars) {
        WSummary window = Instantiate(Resources.Load<WSummary>("WindowSummary"));
        window.ParentScene = this;
        window.Init(_stars);
    }

    public override void Close() {
        CloseScene();
        if (Reg.IsFree) {
            ScreenOffice.Self.AfterLevel();
        } else {
            ScreenMapTiles.Self.AfterLevel();
        }
    }

    public override void Restart() {
        foreach (SpriteButton c in Cells) {
            if (c != null) {
                Destroy(c.gameObject);
            }
        }
        CreateCells();
        GameTimer.Run();
        NextTile();
    }

    public override void SetTiles() {
        // Tileset.x is a set number from 1, clamped to the available sets, e.g. set 2 copies
        // sprites 10..19.
        int set = Mathf.Clamp((int)Reg.Tileset.x, 1, Tiles.Length / TilesInSet) - 1;
        imagesCells = new Sprite[TilesInSet];
        System.Array.Copy(Tiles, set * TilesInSet, imagesCells, 0, TilesInSet);
        // On the first call from Start no cells exist yet. Later calls repaint the cells and keep
        // their covered state.
        if (Cells == null) {
            return;
        }
        for (int i = 0; i < Reg.Matrix_X; i++) {
            for (int j = 0; j < Reg.Matrix_Y; j++) {
                if (Cells[i, j] != null) {
                    Cover(i, j, Covered[i, j]);
                }
            }
        }
        Offer.sprite = imagesCells[OfferColor];
        Offer.color = Palette()[OfferColor];
    }

    public void MouseSwitch() {
        Reg.SetCursor(!Reg.SystemCursor);
    }

    public void OpenMenu() {
        WIngame window = Instantiate(Resources.Load<WIngame>("WindowIngame"));
        window.ParentScene = this;
    }

    private void OnApplicationFocus(bool _focus) {
        // Losing focus opens at most one pause window.
        if (!_focus && Reg.wPause == null) {
            Reg.wPause = Instantiate(Resources.Load<WPause>("WindowPause"));
        }
    }

    // бонусы: собака кладёт предложенную плитку
    private void BuffDog() {
        List<Vector2> cells = CoveredCells(OfferColor);
        // Relies on NextTile having offered a colour that still has a covered cell.
        Place((int)cells[0].x, (int)cells[0].y);
        Buffs[0].Recharge();
    }

    // лампа подсвечивает клетки, куда ложится плитка
    private void BuffLightSelect() {
        // The lamp counts as a hint. The cells light up at full colour but stay covered.
        Hints++;
        foreach (Vector2 v in CoveredCells(OfferColor)) {
            Cells[(int)v.x, (int)v.y].GetSprite.color = Palette()[OfferColor];
        }
        Buffs[1].Recharge();
    }

    // ракета кладёт все плитки предложенного цвета
    private void BuffRocket() {
        // The list is taken once, so NextTile changing the offer mid-loop does not change which
        // cells are placed. Finished stops placing after the win.
        foreach (Vector2 v in CoveredCells(OfferColor)) {
            if (!Finished) {
                Place((int)v.x, (int)v.y);
            }
        }
        Buffs[2].Recharge();
    }

    // молоток: следующий щелчок открывает клетку любого цвета
    private void BuffHammerSelect() {
        Hammer = true;
        Reg.SetCursor(Reg.SystemCursor, (int)Reg.CursorTypes.Hammer);
        Buffs[3].Recharge();
    }
}
