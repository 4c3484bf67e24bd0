// Stand-in for NGUI's widgets and panel (UIWidget, UILabel, UISprite, UITexture, UIPanel): plain data, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}
