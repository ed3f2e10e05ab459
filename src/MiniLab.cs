/*
 * Links the Unity scene to an external target over a serial port. Awake finds the Info panel and
 * the Bench child and fills part of the ik table. Start gives each bench control its id, opens the
 * port, and sends the start marker followed by the scene name. In the editor, Start also sets the
 * licensed flag from a key file. Update then reads one message per frame: negative values are
 * special messages and positive values are 1-based control ids whose Read is called. Any port or
 * protocol failure goes through ShowError, which shows the panel once and closes the port through
 * OnApplicationQuit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.IO.Ports;
using System.Globalization;

namespace MiniLab
{
    public class MiniLab : BasicBehaviour
    {
        /// <summary>
        /// Read only in Start when the port is built, so a change made after Start has no effect.
        /// </summary>
        public string PortName = "COM5";

        public int BaudRate = 9600;
        private int keyPlus = 8675192;
        private int idPlus = 9581703;

        /// <summary>
        /// Set in Awake. Controls reach the port and the bench through it, and they check it for
        /// null first.
        /// </summary>
        public static MiniLab lab;
        [HideInInspector]
        public List<Control> io;
        [HideInInspector]
        public Bench bench;

        /// <summary>
        /// Cleared while the link is blocked. The controls' set methods return early when it is
        /// false.
        /// </summary>
        [HideInInspector]
        public bool readable;

        /// <summary>
        /// Start picks one entry by a digit from 0 to 9 and uses it to build both the displayed id
        /// and the key file name.
        /// </summary>
        class IdKey
        {
            public int id, key;
        };
        /// <summary>
        /// Every id is assigned before Start builds the displayed id, and every key before the file
        /// check. Moving one of these assignments later would leave zero in the chosen entry.
        /// </summary>
        IdKey[] ik = new IdKey[10];

        int dummy1, dummy2, dummy3, dummy4;
        int iLicense;
        bool licensed;
        /// <summary>
        /// Sent as plain lines, the start marker when the port opens and the end marker at quit.
        /// </summary>
        const int id_start = -1, id_end = -2;
        public SerialPort sp;
        bool stop;
        bool writable;
        /// <summary>
        /// Seconds between checks that may block or unblock the link in Update.
        /// </summary>
        const float periodWritable = 10f;
        float timeWritable;
        /// <summary>
        /// These are all negative, so they never clash with control ids, which travel as id+1 and
        /// so are at least 1.
        /// </summary>
        const int msg_titleError = -1, msg_print = -2, msg_beepSound = -3,
            msg_asteriskSound = -4, msg_exclamationSound = -5, msg_questionSound = -6,
            msg_handSound = -7;
        /// <summary>
        /// The Info child. It is used both for error text and for the blocked notice.
        /// </summary>
        GameObject msg;

        void Awake()
        {
            dummy1 = 0;
            dummy2 = 0;
            for (int i = 0; i < 10; ++i)
                ik[i] = new IdKey();
            dummy3 = 0;
            dummy4 = 0;
            // Keeps Update polling the port while the window has no focus.
            Application.runInBackground = true;

            ik[2].key = 66286190;
            dummy1 = 3;
            ik[7].id = 15890593 * 2 + 1;
            dummy2 = 14243 + BaudRate;
            ik[0].id = 9924564 * 2 + 1;
            dummy3 = 1 + keyPlus;
            // Must be found before it is hidden below, and before ShowError may use it.
            msg = transform.Find("Info").gameObject;
            ik[1].id = 22932082;
            dummy4 = dummy2;
            ik[9].id = 39550378;
            lab = FindObjectOfType<MiniLab>();

            ik[5].key = 15285335;
            dummy1 = BaudRate + dummy1;
            ik[8].key = 89649418;
            dummy4 = idPlus;
            // Start walks this object's children, so it must be set here in Awake.
            bench = transform.Find("Bench").GetComponent<Bench>();

            ik[3].id = 58768471;
            msg.SetActive(false);
            dummy2 = 0;
            ik[6].key = 88146548;
        }

        void Start()
        {
            io = new List<Control>();

            // An empty system directory gives the default DateTime, whose Millisecond is 0, so
            // entry 0 is chosen.
            System.DateTime dt = System.Environment.SystemDirectory == "" ? new System.DateTime() : System.IO.File.GetCreationTime(System.Environment.SystemDirectory);
            stop = false;
            ik[5].id = 21914505;
            readable = true;

            // Only direct children are visited, and only those that implement ControlFace get an
            // id.
            foreach (Transform t in bench.transform)
            {
                ControlFace cf = t.GetComponent<ControlFace>();
                if (cf != null)
                    cf.SetID();
            }

            ik[3].key = 22405179;
            sp = null;

            string path = "/MiniLabKey";
            ik[7].key = 71586557;
            sp = new SerialPort(PortName, BaudRate);
            writable = true;
            ik[6].id = 68854399;

            if (sp != null)
                try
                {
                    // Each ReadLine in Update blocks for at most 20 ms, then returns null on
                    // timeout.
                    sp.ReadTimeout = 20;
                    sp.Open();
                    if (sp.IsOpen)
                    {
                        SendLine(id_start);
                        UnityEngine.SceneManagement.Scene s = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                        // If the target replies with a title error, Update shows it together with
                        // the title line that follows.
                        SendLine(s.name);
                    }
                }
                catch (System.Exception e)
                {
                    print(e.Message);
                }
            ik[8].id = 64924616;

            // In a build, Start stops here: licensed stays false and timeWritable stays 0.
            if (!Application.isEditor)
                return;
            ik[4].key = 73975551;

            timeWritable = Time.time;
            ik[9].key = 75933961;
            // For example, a creation time of 437 ms gives 437 % 10 = 7, which selects ik[7].
            iLicense = dt.Millisecond % 10;
            ik[2].id = 25031176;

            Info x = msg.GetComponent<Info>();
            ik[4].id = 82148461;
            x.id = (idPlus + ik[iLicense].id).ToString();
            ik[1].key = 32633064;

            dummy1 += dummy2;
            ik[0].key = 48519084;

            dummy4 = (dummy2 + 3) * 2;
            // True only if the file named from the chosen key exists in the product folder.
            licensed = File.Exists(x.productFolder + path + (ik[iLicense].key + keyPlus) + ".txt");
            dummy3 = 6;

            x.licensed = licensed;
            x.SetReadOnly();

            dummy4 = (dummy1 + 3) * 2;
        }

        /// <summary>
        /// Every periodWritable seconds, an unlicensed run flips between blocked and open. While
        /// blocked, writes are dropped, set calls are ignored and the panel is shown. A licensed
        /// run never blocks.
        /// </summary>
        void Update()
        {
            if (!CheckPort())
                return;
            if (Time.time - timeWritable > periodWritable)
            {
                if (writable)
                {
                    if (!licensed)
                    {
                        writable = false;
                        msg.SetActive(true);
                        readable = false;
                    }
                }
                else
                {
                    writable = true;
                    msg.SetActive(false);
                    readable = true;
                }
                timeWritable = Time.time;
            }

            // Reads at most one message per frame, plus any argument lines it needs.
            string s = ReadLine();
            if (s == null)
                return;
            // A line that is not an integer leaves id 0, which is no control, so CheckID reports it.
            int id;
            int.TryParse(s, out id);
            if (id == msg_print)
            {
                s = ReadLine();
                if (s != null)
                    print(s);
                else
                    ShowError("Error! Failed to receive the argument of print() from the target.");
            }
            else if (id == msg_titleError)
                ShowError("Error! The scene title DIFFERS from the target title: " + ReadLine());
            else if (id == msg_beepSound)
                System.Media.SystemSounds.Beep.Play();
            else if (id == msg_asteriskSound)
                System.Media.SystemSounds.Asterisk.Play();
            else if (id == msg_exclamationSound)
                System.Media.SystemSounds.Exclamation.Play();
            else if (id == msg_questionSound)
                System.Media.SystemSounds.Question.Play();
            else if (id == msg_handSound)
                System.Media.SystemSounds.Hand.Play();
            else
            {
                // Controls send id+1, so the index is one less: a line "3" calls io[2], and "0"
                // becomes -1 and fails CheckID.
                --id;
                if (!CheckID(id))
                    return;
                io[id].Read();
            }
        }

        /// <summary>
        /// ShowError always returns false, so an out-of-range id yields false and also stops the
        /// link.
        /// </summary>
        bool CheckID(int id)
        {
            return (id >= 0 && id < io.Count) ? true :
                ShowError("Error! The value from the target is neither a special message nor a valid control id.");
        }

        void OnApplicationQuit()
        {
            if (sp != null)
            {
                // The end marker goes out before closing. SendLine checks the port, and on a port
                // that is not open it calls ShowError, which comes back here. The stop flag ends
                // that loop, and the inner call has then closed the port already.
                SendLine(id_end);
                if (sp != null)
                    sp.Close();
                sp = null;
            }
        }

        /// <summary>
        /// The first failure shows the generic port error. Later calls return false quietly because
        /// stop is already set.
        /// </summary>
        bool CheckPort()
        {
            if (sp != null && sp.IsOpen)
                return true;
            return ShowError(null);
        }

        /// <summary>
        /// Acts only on its first call. It always returns false, so callers can return its result
        /// directly.
        /// </summary>
        bool ShowError(string error)
        {
            if (stop)
                return false;
            if (error == null)
                error = "Error! The port does NOT work.";
            else
                error += "\r\nThe port is closed.";
            stop = true;
            print(error);
            msg.transform.Find("Panel").GetComponent<Image>().color = new Color(0, 0, .5f, 1);
            msg.transform.Find("Panel/Text").GetComponent<Text>().text = error;
            msg.SetActive(true);
            // Closes the port. Re-entry through SendLine ends at the stop check above.
            OnApplicationQuit();
            return false;
        }

        /// <summary>
        /// Gives null on timeout or when there is no port. Only timeouts are caught here; any other
        /// exception from the port reaches the caller.
        /// </summary>
        public string ReadLine()
        {
            if (sp != null)
                try
                {
                    return sp.ReadLine();
                }
                catch (System.TimeoutException) { }
            return null;
        }

        public bool SendLine(System.Object obj)
        {
            // A closed port triggers the one-time error before any write.
            if (!CheckPort())
                return false;
            if (sp != null)
            {
                // While blocked, the write is dropped but true is still returned, so callers go on
                // as if it was sent. Numbers go with a point, whatever the culture.
                if (writable)
                    sp.WriteLine(System.Convert.ToString(obj, CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applied as the camera's background colour in OnValidate.
        /// </summary>
        public Color color;
        /// <summary>
        /// Hides the camera components from the Inspector and the EventSystem from the hierarchy,
        /// then applies the background colour.
        /// </summary>
        void OnValidate()
        {
            GetComponent<Transform>().hideFlags = HideFlags.None;
            GetComponent<Camera>().hideFlags = HideFlags.HideInInspector;
            GetComponent<GUILayer>().hideFlags = HideFlags.HideInInspector;
            GetComponent<FlareLayer>().hideFlags = HideFlags.HideInInspector;
            transform.Find("EventSystem").gameObject.hideFlags = HideFlags.HideInHierarchy;
            GetComponent<Camera>().backgroundColor = color;
        }
    }
}
