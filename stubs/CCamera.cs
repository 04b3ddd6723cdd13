// Stand-in: the camera of the program's 3D display. The display is a renderer that this project
// does not rebuild, so this plain class only lets the views (CViewData) keep a camera object.
namespace Inspect_Model
{
    /// <summary>
    /// 三维显示的相机（替身）
    /// </summary>
    public class CCamera
    {
    }
}
