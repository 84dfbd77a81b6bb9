/*
 * On init, sets the camera offset and camera rotation offset bounds to 2 on x and y and 0 on z,
 * leaving both offsets at their default zero.
 */
using UnityEngine;
using TorroNor;

public class GameItem_ClickableItem : GameItem
{
    #region member vars
    #region public member vars
    #endregion
    #region private member vars
    Vector3 cameraOffset;
    Vector3 cameraOffsetBounds;
    Vector3 cameraRotationOffset;
    Vector3 cameraRotationOffsetBounds;
    #endregion
    #endregion

    #region properties
    #endregion
    #region constructor / destructor
    #endregion
    #region public methods
    public override void init(TreeItem treeItemReference)
    {
        base.init(treeItemReference);
        cameraOffsetBounds = new Vector3(2f, 2f, 0f);
        cameraRotationOffsetBounds = new Vector3(2f, 2f, 0f);
    }
    #endregion
    #region private methods
    private void update()
    {

    }
    #endregion
}
