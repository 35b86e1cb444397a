/*
 * Builds an orthographic camera centred on a pixel rectangle and narrows its viewport to that
 * rectangle, so it draws only there. It is removed with Relese, and CullingMask restricts it to a
 * single layer.
 */
using UnityEngine;

namespace PrileLin
{
    public class NACamera
    {
        public GameObject m_camera;
        public NACamera()
        {

        }
        public void Init(Rect rect)
        {
            m_camera = new GameObject("Clip Camera");
            m_camera.AddComponent("Camera");
            // Centre of the rectangle in pixel units, used as the camera position.
            float posx = (float)rect.x + (float)rect.width / 2.0f;
            float posy = (float)rect.y + (float)rect.height / 2.0f;
            m_camera.camera.transform.localPosition = new Vector3(posx, posy, 20.0f);
            m_camera.camera.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 180.0f);
            m_camera.camera.transform.localScale = new Vector3(0f, 0.0f, 0.0f);
            m_camera.camera.clearFlags = CameraClearFlags.Depth;
            m_camera.camera.cullingMask = -1;
            m_camera.camera.orthographic = true;
            // Half the rectangle height makes the view exactly rect.height units tall, matching
            // the viewport's pixel height, so one unit maps to one pixel vertically.
            m_camera.camera.orthographicSize = (float)rect.height / 2.0f;
            m_camera.camera.nearClipPlane = 0.0f;
            m_camera.camera.farClipPlane = 1000.0f;
            m_camera.camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
            // Depth -1 with depth-only clearing draws before higher-depth cameras without clearing
            // the colour buffer.
            m_camera.camera.depth = -1.0f;
            rect.x = rect.x / NAUtil.ScreenWidth();
            // Converts to normalized viewport coordinates and flips y to a bottom-left origin:
            // with screen height 640, y 100 and height 200 give (640-300)/640 = 0.53125.
            rect.y = (NAUtil.ScreenHeight()-(rect.y + rect.height))/ NAUtil.ScreenHeight();
            rect.width = rect.width / NAUtil.ScreenWidth();
            rect.height = rect.height /NAUtil.ScreenHeight();
            m_camera.camera.rect = rect;
        }
        public void Relese()
        {
            if (m_camera != null)
            {
                GameObject.Destroy(m_camera);
                m_camera = null;
            }
        }
        public void CullingMask(int id)
        {
            if (m_camera != null)
            {
                m_camera.layer = id;
                // Moves the camera object onto layer id and limits rendering to that one layer.
                m_camera.camera.cullingMask = 1 << id;
            }
        }
        public void Visible(bool flg)
        {
            m_camera.active = flg;
        }
    }
}
