/*
 * Tracks the mouse for selection. While the left button is held, a yellow rectangle is drawn from
 * the press point to the cursor. When either the left or the right button is released, a ray is
 * cast from the main camera and the first collider hit is recorded. Update sets the press flags
 * and positions that OnGUI and Draw read, so the rectangle follows the cursor each frame and stops
 * once the left button is released. The ray reaches at most 500 units and only the layers in
 * layerMask, and a release over a UI element leaves selectObj unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using TorroNia;
using UnityEngine.EventSystems;

namespace TorroNia
{
    public class PureMouseSelectGameObject : MonoBehaviour
    {
        Ray ray;
    
        RaycastHit hit;

        GameObject selectObj;

        public bool isDebug;
    
        public int layerMask;

        private List<GameObject> worldObjList;

        public Material[] gameObjectMaterial;
        public Shader selectShader;

        public Shader customShader;

        public Vector2 mouseStartPosition = new Vector2(0, 0);
        public Vector2 mouseEndPosition = new Vector2(0, 0);
        public Vector2 mousePosition = new Vector2(0, 0);

        public bool mouseUp = false;
        public bool mouseDrag = false;

        public bool mouseDown = false;

        /// <summary>
        /// 带描画效果的材质
        /// </summary>
        public Material drawMat;

        bool isMouseAction;

        private void Awake()
        {
            // Combines four named layers into one mask; a name with no layer gives -1, and 1 << -1
            // in C# shifts by 31, which adds layer 31 instead.
            layerMask = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Terrain") | 1 << LayerMask.NameToLayer("Construction") | 1 << LayerMask.NameToLayer("UI");

        }


        void OnMouseSelectTargetAction(params object[] oList)
        {
            isMouseAction = true;
        }
        private void Start()
        {
            if (drawMat == null)
            {
                return;
            }
            // HideAndDontSave keeps the material and its shader out of the hierarchy and out of
            // saved scenes, and stops Resources.UnloadUnusedAssets from unloading them.
            drawMat.hideFlags = HideFlags.HideAndDontSave;
            drawMat.shader.hideFlags = HideFlags.HideAndDontSave;
        }

        // Update is called once per frame
        void Update()
        {
            // Read by Draw as the moving corner of the rectangle.
            mousePosition = Input.mousePosition;

            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                mouseDown = true;
                // The fixed corner of the rectangle for the whole drag.
                mouseStartPosition = Input.mousePosition;
            }

            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                mouseEndPosition = Input.mousePosition;

                mouseUp = true;
                // Clearing mouseDown stops OnGUI from drawing the rectangle.
                mouseDown = false;

                IsSelect();
            }

            bool isMouse1 = Input.GetKeyUp(KeyCode.Mouse1);
            bool isMouse0 = Input.GetKeyUp(KeyCode.Mouse0);

            if(isMouse0 || isMouse1)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Stops at the first hit within 500 units on the masked layers.
                if (Physics.Raycast(ray, out hit, 500, layerMask))
                {
                    // 检测是否点击到UGUI，如果点击到UGUI后将不执行
                    // 这里可以解决当前人物设计全屏的UI，并且是在Player或Ground的上面，再在Player上打开物品栏时会穿透UI而点击到地面
                    if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
                    {
                        return;
                    }

                    selectObj = hit.collider.gameObject;
                    if (isDebug)
                    {
                        Debug.Log(selectObj.name);
                    }
                }
                else
                {
                    if (isDebug)
                    {
                        Debug.Log("没有选择任何物体");
                    }
                }
            }
        }
    
        void IsSelect()
        {
        }

        private void OnGUI()
        {
            // OnGUI can run several times per frame, once per GUI event, so the rectangle may be
            // drawn more than once in a frame.
            if (mouseDown)
            {
                Draw();
            }
        }

        private void Draw()
        {
            if (drawMat == null)
            {
                return;
            }

            // Activates pass index 2 of the material's shader for the GL lines that follow.
            drawMat.SetPass(2);


            //设置绘制矩阵
            GL.LoadOrtho();
            GL.PushMatrix();
            // LoadPixelMatrix maps screen pixels with the origin at bottom-left, the same space as
            // Input.mousePosition, so the stored positions plot directly.
            GL.LoadPixelMatrix();
            //绘制矩形
            Color c = Color.yellow;
            // Example: a press at (100, 200) with the cursor at (300, 50) gives corners (100,
            // 200), (300, 200), (100, 50) and (300, 50), drawn as four separate line pairs.
            GL.Begin(GL.LINES);
            GL.Color(c);
            //绘制上边
            GL.Vertex3(mouseStartPosition.x, mouseStartPosition.y, 0);
            GL.Vertex3(mousePosition.x, mouseStartPosition.y, 0);
            GL.End();
            //绘制下边
            GL.Begin(GL.LINES);

            GL.Color(c);


            GL.Vertex3(mouseStartPosition.x, mousePosition.y, 0);
            GL.Vertex3(mousePosition.x, mousePosition.y, 0);
            GL.End();
            //绘制左边
            GL.Begin(GL.LINES);
            GL.Color(c);


            GL.Vertex3(mouseStartPosition.x, mouseStartPosition.y, 0);
            GL.Vertex3(mouseStartPosition.x, mousePosition.y, 0);
            GL.End();
            //绘制右边
            GL.Begin(GL.LINES);
            GL.Color(c);


            GL.Vertex3(mousePosition.x, mouseStartPosition.y, 0);
            GL.Vertex3(mousePosition.x, mousePosition.y, 0);
            GL.End();
            // Restores the matrix saved by PushMatrix.
            GL.PopMatrix();
        }

    }
}
