/*
 * Drives the in-game HUD: a score label fed by floating score popups, a multiplier bar with three
 * labels and three backing images, and a tile-selection preview cut from a texture grid.
 * SetTileTexture has to run before SetTileSelection, because the grid width it stores is used as a
 * divisor and stays 0 until then. SpawnScore queues a popup that Update moves toward the score
 * label over one second, and only then writes that popup's total into the label. SetMultiplier
 * sizes the bar and labels at once, while Update eases the backing images in and out from the
 * stored multiplier value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameScreen : UIScreen
{
    public RectTransform m_CanvasRectTransform;
    public RectTransform m_ScoreTextTarget;
    public Text   m_ScoreText;
    public Image  m_MultiplierFill;
    public RectTransform m_MultiplierLabel1;
    public RectTransform m_MultiplierLabel2;
    public RectTransform m_MultiplierLabel3;
    public RectTransform m_MultiplierBack1;
    public RectTransform m_MultiplierBack2;
    public RectTransform m_MultiplierBack3;
    public RawImage      m_TileSelection;
    public GameObject    m_ScorePrefab;
    public Image         m_SelectionBack;

    /// <summary>
    /// Taken from the theme manager in OnStartShow, and SetTileSelection writes the tile rectangle
    /// into it, so the screen must be shown before a tile is selected.
    /// </summary>
    private Material m_TileSelectionMaterial;
    private Vector2 m_TileScale = Vector2.one;
    private int m_Width;
    private int m_Height;

    /// <summary>
    /// Last value passed to SetMultiplier; Update reads it every frame to decide which backing
    /// image grows.
    /// </summary>
    private float m_Multiplier;
    /// <summary>
    /// Eased sizes between 0 and 1 for the three backing images; Reset zeroes them so they grow
    /// back from nothing.
    /// </summary>
    private float m_Scale1;
    private float m_Scale2;
    private float m_Scale3;

    /// <summary>
    /// Popups still in flight; Update advances each one and removes it after one second.
    /// </summary>
    private List<ScoreTextAnim> m_ScoreTextAnims = new List<ScoreTextAnim>();

    public void Start()
    {
        m_SelectionBack.gameObject.SetActive(false);
    }

    public override void OnStartShow()
    {
        m_SelectionBack.sprite = app.themeManager.selectionBackSprite;
        m_SelectionBack.SetNativeSize();

        m_TileSelectionMaterial = app.themeManager.selectionMaskedMaterial;
        m_TileSelection.material = m_TileSelectionMaterial;

        // windowVisible stays false while this screen is up and is set back to true in
        // OnStartHide.
        app.windowVisible = false;
    }

    public override void OnStartHide()
    {
        app.windowVisible = true;
    }

    public void Reset()
    {
        m_ScoreText.text = "0";
        m_Scale1 = 0.0f;
        m_Scale2 = 0.0f;
        m_Scale3 = 0.0f;
    }

    public void SetTileTexture(int w, int h)
    {
        // Each tile covers 1/w by 1/h of the texture; for example, a grid 4 tiles wide gives 0.25
        // across.
        m_TileScale = new Vector2(1.0f / w, 1.0f / h);
        m_Width = w;
        m_Height = h;
    }

    public void SetTileSelection(int idx)
    {
        // -1 hides the selection; any other value is read as a row-major tile index.
        if (idx == -1)
        {
            m_SelectionBack.gameObject.SetActive(false);
        }
        else
        { 
            int tx = idx % m_Width;
            // Rows are flipped so row 0 of the index maps to the top of the texture.
            int ty = (m_Height-1) - ((idx / m_Width));
            // Packs scale into xy and offset into zw. For example, a 4x4 grid and idx=5 give tx=1,
            // ty=2, which makes the vector (0.25, 0.25, 0.25, 0.5).
            m_TileSelectionMaterial.SetVector("_TileOffset", new Vector4(m_TileScale.x, m_TileScale.y, m_TileScale.x * tx, m_TileScale.y * ty));
            m_SelectionBack.gameObject.SetActive(true);
        }
    }

    public void SetMultiplier(float mult)
    {
        m_Multiplier = mult; 
        // The bar fills a quarter per multiplier step, so 4 or more is full; for example, 2.5
        // gives 0.625.
        float fill = Mathf.Clamp01(mult * 0.25f);
        m_MultiplierFill.fillAmount = fill;


        // Exactly one label is enlarged to 1.1 for a multiplier in [1,2), [2,3) or [3,4]; below 1
        // or above 4, all three stay at 0.9.
        if (mult >= 1.0f && mult < 2.0f)
        {
            m_MultiplierLabel1.localScale = new Vector3(1.1f, 1.1f, 1.0f);
        }
        else
        {
            m_MultiplierLabel1.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }

        if (mult >= 2.0f && mult < 3.0f)
        {
            m_MultiplierLabel2.localScale = new Vector3(1.1f, 1.1f, 1.0f);
        }
        else
        {
            m_MultiplierLabel2.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }

        if (mult >= 3.0f && mult <= 4.0f)
        {
            m_MultiplierLabel3.localScale = new Vector3(1.1f, 1.1f, 1.0f);
        }
        else
        {
            m_MultiplierLabel3.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }
    }

    public override void OnEscapeKey()
    {
        PauseButtonClick();
    }

    public void PauseButtonClick()
    {
        if (screenAnim == true)
            return;

        // Pausing is only offered while the game is not finished; the theme manager goes into menu
        // mode before the screen switch, and the game is paused after it.
        if(app.game.finished == false)
        {
            ButtonSound();

            app.themeManager.inMenu = true;
            app.SwitchScreen("PauseScreen");
            app.game.Pause();
        }
    }

    public void SpawnScore(int score, int totalscore, Vector2 vppos)
    {
        var scoreanim = new ScoreTextAnim();

        // Each popup is a clone of the prefab placed under the prefab's parent; SetParent keeps
        // world values, so localScale is reset to one afterwards.
        scoreanim.m_GameObject = GameObject.Instantiate(m_ScorePrefab);
        scoreanim.m_GameObject.SetActive(true);
        scoreanim.m_RectTransform = scoreanim.m_GameObject.GetComponent<RectTransform>();
        scoreanim.m_RectTransform.SetParent(m_ScorePrefab.transform.parent);
        scoreanim.m_RectTransform.localScale = Vector3.one;

        // Maps a viewport position in 0..1 to offsets from the middle, scaled by canvas size; for
        // example, x 0.75 on an 800-wide canvas gives 200.
        scoreanim.m_StartPosition = new Vector2(
            (vppos.x - 0.5f) * m_CanvasRectTransform.sizeDelta.x,
            (vppos.y - 0.5f) * m_CanvasRectTransform.sizeDelta.y);
        scoreanim.m_RectTransform.anchoredPosition = scoreanim.m_StartPosition;

        scoreanim.m_Text = scoreanim.m_GameObject.GetComponent<Text>();
        scoreanim.m_Text.text = string.Format("{0}", score);

        scoreanim.m_NewTotalScore = totalscore;

        // The end point is the score label's local position moved left by half the canvas width
        // and up by half its height; an 800x600 canvas shifts it by (-400, 300).
        Vector2 delta;
        delta.x = -m_CanvasRectTransform.sizeDelta.x * 0.5f;
        delta.y = m_CanvasRectTransform.sizeDelta.y * 0.5f;

        scoreanim.m_EndPosition = (Vector2)m_ScoreTextTarget.localPosition + delta;

        m_ScoreTextAnims.Add(scoreanim);
    }

    void Update()
    {
        // The index only advances when an item survives, because RemoveAt shifts the next item
        // into slot i.
        for (int i=0; i<m_ScoreTextAnims.Count; )
        {
            var item = m_ScoreTextAnims[i];
            item.m_Timer += Time.deltaTime;

            // If several popups finish in the same frame, the label ends on the total of the last
            // one in list order.
            if (item.m_Timer >= 1.0f)
            {
                m_ScoreText.text = string.Format("{0}", item.m_NewTotalScore);
                GameObject.Destroy(item.m_GameObject);
                m_ScoreTextAnims.RemoveAt(i);
            }
            else
            {
                // The timer doubles as the lerp factor, so the popup arrives in one second; alpha
                // falls as 1 - t², which is 0.75 at t = 0.5.
                item.m_RectTransform.anchoredPosition = Vector2.Lerp(item.m_StartPosition, item.m_EndPosition, item.m_Timer);

                Color color = item.m_Text.color;
                color.a = 1.0f - (item.m_Timer * item.m_Timer);
                item.m_Text.color = color;

                i++;
            }
        }

        // Each backing image scales toward 1 at 2 per second while its multiplier band is active
        // and toward 0 otherwise, so a full change takes half a second; the bands match those in
        // SetMultiplier.
        if (m_Multiplier >= 1.0f && m_Multiplier < 2.0f)
        {
            m_Scale1 = Mathf.Clamp(m_Scale1 + (2.0f * Time.deltaTime), 0.0f, 1.0f);
        }
        else
        {
            m_Scale1 = Mathf.Clamp(m_Scale1 - (2.0f * Time.deltaTime), 0.0f, 1.0f);
        }

        if(m_Multiplier >= 2.0f && m_Multiplier < 3.0f)
        {
            m_Scale2 = Mathf.Clamp(m_Scale2 + (2.0f * Time.deltaTime), 0.0f, 1.0f);
        }
        else
        {
            m_Scale2 = Mathf.Clamp(m_Scale2 - (2.0f * Time.deltaTime), 0.0f, 1.0f);
        }

        if (m_Multiplier >= 3.0f && m_Multiplier <= 4.0f)
        {
            m_Scale3 = Mathf.Clamp(m_Scale3 + (2.0f * Time.deltaTime), 0.0f, 1.0f);
        }
        else
        {
            m_Scale3 = Mathf.Clamp(m_Scale3 - (2.0f * Time.deltaTime), 0.0f, 1.0f);

        }
        m_MultiplierBack1.localScale = new Vector3(1.0f, 1.0f, 1.0f) * m_Scale1;
        m_MultiplierBack2.localScale = new Vector3(1.0f, 1.0f, 1.0f) * m_Scale2;
        m_MultiplierBack3.localScale = new Vector3(1.0f, 1.0f, 1.0f) * m_Scale3;
    }

}
