/*
 * An editor-only tool for building a waypoint graph. Right-clicking places or removes point
 * objects. Every frame, each pair of points is linked when a 2D raycast between them hits nothing
 * on the "maplayer" layer. The GUI writes those links to .txt files under StreamingAssets/map and
 * loads them back. mPoints is the shared state: Update and loading change it, drawLine rebuilds
 * mLines from it, and export reads mLines, using mcanexport as a flag that is false while a
 * rebuild is running.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
#pragma warning disable 0618


public class LoadMapData : MonoBehaviour {
    /// <summary>
    /// Keys come from pointIdx, which only grows until a file load resets it, so after deletions
    /// the keys are not contiguous.
    /// </summary>
    public Dictionary<int, GameObject> mPoints;
    public int pointIdx = 0;
    public bool mShowPointLine = true;
    public GameObject mapObj = null;
    /// <summary>
    /// Key for the next mLines entry; drawLine resets it to 0 before each rebuild.
    /// </summary>
    private int lineidx = 0;
    public string saveFileName = "";
    /// <summary>
    /// Maps each listed file name to its full path; one load button is drawn per entry.
    /// </summary>
    private Dictionary<string, string> mFileList;

    /// <summary>
    /// Recomputed from scratch every frame, holding one entry per unordered pair of points with a
    /// clear sightline.
    /// </summary>
    public Dictionary<int, LineData> mLines;

    private void Start() {
        // Outside the Windows editor the component removes itself before any collection is
        // created.
        if (Application.platform != RuntimePlatform.WindowsEditor) {
            DestroyImmediate(this);
            return;
        }
        mPoints = new Dictionary<int, GameObject>();
        pointIdx = 0;

        mLines = new Dictionary<int, LineData>();

        mFileList = new Dictionary<string, string>();
        // Only entries ending in .txt are kept, and if the lookup returns null the list stays
        // empty.
        string[] files = FileUtils.GetFileListByPath(Application.dataPath + "/StreamingAssets/map");

        if (files == null) {
            return;
        }

        foreach (string file in files) {
            if (!file.EndsWith(".txt")) {
                continue;
            }
            mFileList.Add(file, Application.dataPath + "/StreamingAssets/map/" + file);
        }
    }

    private void Update() {
        if (Input.GetMouseButton(1)) {
            // Acting only on the frame the right button goes down keeps a held button from
            // spawning a point every frame.
            if (Input.GetMouseButtonDown(1)) {
                var mousepos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                var pos = Camera.main.ScreenToWorldPoint(mousepos);
                pos.z = 0;
                // Both positions have z forced to 0, so only x and y decide whether the click is
                // within 0.1 of a point. A hit deletes that point and returns at once, so the
                // changed dictionary is not enumerated further and no new point is placed.
                foreach (KeyValuePair<int, GameObject> kvp in mPoints) {
                    var pos1 = kvp.Value.transform.position;
                    pos1.z = 0;
                    //有距离0.1以内的就删除
                    if (Vector3.Distance(pos1, pos) <= .1f) {
                        //删除掉改点
                        Destroy(kvp.Value);
                        mPoints.Remove(kvp.Key);
                        return;
                    }
                }
                var go = Instantiate(Resources.Load<GameObject>("Prefabs/mapPoint"));
                go.transform.position = pos;
                go.transform.parent = gameObject.transform;
                mPoints.Add(pointIdx, go);
                ++pointIdx;
            }
        }
        // Links are rebuilt every frame, so moved, added or removed points are reflected
        // immediately.
        drawLine();
    }


    private void drawLine() {
        if (mLines == null) {
            return;
        }
        mcanexport = false;
        mLines.Clear();
        lineidx = 0;
        foreach (KeyValuePair<int, GameObject> kvp in mPoints) {
            // Each point is tested against all others, and pairs already recorded in either
            // direction are skipped. With three mutually visible points A, B and C, A adds AB and
            // AC, B adds only BC, and C adds nothing, giving 3 lines.
            cheackPointLink(kvp.Value);
        }
        mcanexport = true;
    }

    bool mDisGui = false;
    public Dictionary<string, string> mScnenFileList = new Dictionary<string, string>();
    private void showWindow(int id) {
    }
    public string saveSceneName = "";



    private void OnGUI() {
        // Both toggle buttons share one rect. While hidden, only the show button is drawn and the
        // rest of the GUI is skipped.
        if (!mDisGui && GUI.Button(new Rect(800, 20, 100, 30), "隐藏ui")) {
            mDisGui = true;
        }
        if (mDisGui) {
            if (GUI.Button(new Rect(800, 20, 100, 30), "显示ui")) {
                mDisGui = false;
            }
            return;
        }


        if (mPoints == null) {
            return;
        }
        saveFileName = GUI.TextField(new Rect(120f, 40f, 100, 30), saveFileName, 15);
        if (GUI.Button(new Rect(10, 40, 100, 30), "导出数据")) {
            while (!mcanexport) {
                Debug.Log("waite");
            }
            // An empty name aborts the export without writing anything.
            if (saveFileName.Length <= 0) {
                Debug.Log("导出失败,没有输入文件名");
                return;
            }

            string str = "";

            foreach (KeyValuePair<int, LineData> kvp in mLines) {
                // Positions are written relative to this object, which is the parent of every
                // point.
                Vector3 pos1 = kvp.Value.mObj0.transform.localPosition;
                Vector3 pos2 = kvp.Value.mObj1.transform.localPosition;

                // Each link becomes "x0,y0:x1,y1;". For example, (1,2)–(3.5,-1) gives
                // "1,2:3.5,-1;", and the trailing semicolon of the last link is cut below.
                str += pos1.x.ToString(CultureInfo.InvariantCulture);
                str += ",";
                str += pos1.y.ToString(CultureInfo.InvariantCulture);
                str += ":";
                str += pos2.x.ToString(CultureInfo.InvariantCulture);
                str += ",";
                str += pos2.y.ToString(CultureInfo.InvariantCulture);
                str += ";";
            }
            if (str.Length > 0) {
                str = str.Substring(0, str.Length - 1);
            }
            Debug.Log("data:" + str);
            FileUtils.WriteFileByStr(Application.dataPath + "/StreamingAssets/map", saveFileName + ".txt", str);

            // The folder is rescanned so the file just written appears as a load button.
            string[] files = FileUtils.GetFileListByPath(Application.dataPath + "/StreamingAssets/map");
            mFileList.Clear();
            foreach (string file in files) {
                if (!file.EndsWith(".txt")) {
                    continue;
                }
                mFileList.Add(file, Application.dataPath + "/StreamingAssets/map/" + file);
            }
        }

        int count = 0;
        foreach (KeyValuePair<string, string> kvp in mFileList) {
            string key1 = kvp.Key;
            // Buttons fill columns of six. For count 7, count/6 is 1 and count%6 is 1, giving x =
            // 120 and y = 120.
            if (GUI.Button(new Rect(10 + 110 * (count / 6), 80 + (count % 6) * 40, 100, 30), "加载:" + key1)) {
                // The name without its extension fills the save field, so exporting again writes
                // back to the same file.
                saveFileName = key1.Substring(0, key1.LastIndexOf("."));
                string str = FileUtils.GetTxtFileContent(kvp.Value);
                string[] points = str.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                lineidx = 0;
                pointIdx = 0;
                // The current points are destroyed and both collections cleared before the file is
                // read.
                foreach (KeyValuePair<int, GameObject> kvp1 in mPoints) {
                    DestroyImmediate(kvp1.Value);
                }
                mPoints.Clear();
                mLines.Clear();
                for (int i = 0; i < points.Length; ++i) {
                    string[] poss = points[i].Split(':');
                    foreach (string pos in poss) {
                        string[] xys = pos.Split(',');

                        // Each end of each saved link becomes a candidate point at local z = -2.
                        Vector3 pos1 = new Vector3(float.Parse(xys[0], CultureInfo.InvariantCulture), float.Parse(xys[1], CultureInfo.InvariantCulture), -2f);

                        //不画已经存在的位置
                        bool isExist = false;
                        // Endpoints shared by several links would otherwise be duplicated, so any
                        // end within 0.1 of an existing point is skipped. Links themselves are not
                        // read back; drawLine recomputes them from the restored points.
                        foreach (KeyValuePair<int, GameObject> kvp2 in mPoints) {
                            if (Vector3.Distance(kvp2.Value.transform.localPosition, pos1) <= .1f) {
                                isExist = true;
                                break;
                            }
                        }
                        if (!isExist) {
                            var go = Instantiate(Resources.Load<GameObject>("Prefabs/mapPoint"));
                            go.transform.parent = gameObject.transform;
                            go.transform.localPosition = pos1;
                            mPoints.Add(pointIdx, go);
                            ++pointIdx;
                        }
                    }
                }
            }
            ++count;
        }
    }


    /// <summary>
    /// For each direct child with a MonsterAi, a fresh instance of the prefab named in its
    /// MonsterData is created. Its mMoveSpeed is copied onto the child, and the temporary instance
    /// is destroyed.
    /// </summary>
    public void updateMonsterData() {
        int childs = transform.childCount;
        for (int i = 0; i < childs; i++) {
            var go = transform.GetChild(i);
            var ai = go.gameObject.GetComponent<MonsterAi>();
            var data = go.gameObject.GetComponent<MonsterData>();
            if (ai != null) {

                var tmp1 = Resources.Load<GameObject>(data.mPrefableName);
                if (tmp1 != null) {
                    var coppygo = Instantiate(tmp1);

                    var coppydata = coppygo.GetComponent<MonsterData>();
                    data.mMoveSpeed = coppydata.mMoveSpeed;
                    Debug.Log(data.mPrefableName + ":" + coppydata.mMoveSpeed);
                    DestroyImmediate(coppygo);

                }

            }
        }
    }


    public void exportSceneData() {

    }

    /// <summary>
    /// Creates an empty child tagged "editortrigger" that carries a TriggerParam.
    /// </summary>
    public void createTriggerObject() {
        var go = new GameObject("trigger");
        go.transform.parent = gameObject.transform;
        go.tag = "editortrigger";
        go.AddComponent<TriggerParam>();
    }

    private bool mcanexport;


    private void cheackPointLink(GameObject obj) {
        foreach (KeyValuePair<int, GameObject> kvp in mPoints) {
            bool isexisit = false;
            foreach (KeyValuePair<int, LineData> kvp1 in mLines) {
                if (kvp1.Value.mObj0 == obj && kvp1.Value.mObj1 == kvp.Value ||
                    kvp1.Value.mObj1 == obj && kvp1.Value.mObj0 == kvp.Value) {
                    isexisit = true;
                    break;
                }
            }
            if (isexisit) {
                continue;
            }
            if (kvp.Value == obj) {
                continue;
            }
            // The distance limits the raycast so that only obstacles lying between the two points
            // block the link.
            float dis = Vector3.Distance(obj.transform.position, kvp.Value.transform.position);
            Vector2 dir = kvp.Value.transform.position - obj.transform.position;
            int mask = LayerMask.GetMask("maplayer");
            // Converting the direction to a Vector2 drops z, so the ray works in the 2D plane.
            var result = Physics2D.Raycast(obj.transform.position, dir, dis, mask);

            if (result.collider == null) {
                var lineinfo = new LineData();

                lineinfo.mObj1 = kvp.Value;
                lineinfo.mObj0 = obj;
                lineinfo.mDistance = dis;
                mLines.Add(lineidx, lineinfo);

                // Debug lines last a single frame, which is why they are redrawn on every rebuild.
                if (mShowPointLine) {
                    Debug.DrawLine(obj.transform.position, kvp.Value.transform.position, Color.green);
                }
                lineidx++;
            }
        }

    }






}
