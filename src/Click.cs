using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A button whose tap needs code of its own: use or buy an item, go home or to the shop.
/// </summary>
public class Click : MonoBehaviour
{
    public EnumClickType type;

    void OnClick()
    {
        ManagerVars vars = ManagerVars.Instance;
        switch (type)
        {
            case EnumClickType.BOMB:
                if (ready() && (vars.getNbBomb() > 0 || vars.hasInfinitBomb()))
                {
                    vars.removeBomb();
                    use(EnumBallType.TYPE_BOMB);
                }
                break;
            case EnumClickType.CANDY:
                if (ready() && (vars.getNbCandy() > 0 || vars.hasInfinitCandy()))
                {
                    vars.removeCandy();
                    use(EnumBallType.TYPE_CANDY);
                }
                break;
            case EnumClickType.DISCO:
                if (ready() && (vars.getNbDisco() > 0 || vars.hasInfinitDisco()))
                {
                    vars.removeDisco();
                    use(EnumBallType.TYPE_DISCO);
                }
                break;
            case EnumClickType.GUM:
                if (ready() && (vars.getNbChewingGum() > 0 || vars.hasInfinitChewing()))
                {
                    vars.removeChewingGum();
                    use(EnumBallType.TYPE_CHEWINGGUM);
                }
                break;
            case EnumClickType.BUY_BOMB:
                buy(EnumBallType.TYPE_BOMB);
                break;
            case EnumClickType.BUY_CANDY:
                buy(EnumBallType.TYPE_CANDY);
                break;
            case EnumClickType.BUY_DISCO:
                buy(EnumBallType.TYPE_DISCO);
                break;
            case EnumClickType.BUY_GUM:
                buy(EnumBallType.TYPE_CHEWINGGUM);
                break;
            case EnumClickType.HOME:
                SceneManager.LoadScene("SceneMenu");
                break;
            case EnumClickType.SHOP:
                // The menu opens on its shop when it reads this flag.
                vars.goToShop = true;
                SceneManager.LoadScene("SceneMenu");
                break;
        }
    }

    /// <summary>
    /// An item goes only to a ball waiting on the stand, not to one in flight or between balls.
    /// </summary>
    bool ready()
    {
        GameObject ball = ManagerGame.Instance.currentBall;
        return ball != null && !ball.GetComponent<Ball>().launched;
    }

    void use(EnumBallType item)
    {
        ManagerGame.Instance.currentBall.GetComponent<Ball>().switchType(item);
        ManagerGame.Instance.updateLabelsUI();
    }

    /// <summary>
    /// ManagerGame is Unity-null once its scene is gone, so outside a level the menu buys.
    /// </summary>
    void buy(EnumBallType item)
    {
        if (ManagerGame.Instance != null)
        {
            ManagerGame.Instance.buy(item);
        }
        else
        {
            ManagerMenu.Instance.buy(item);
        }
    }
}
