/*
 * Acts as the root of a control layout. Three inspector booleans work as buttons: one saves the
 * layout as a C# loader class, one rebuilds the layout from that loader, and one generates a
 * microcontroller sketch. Saving and generation both walk the direct children that carry
 * ControlFace, and groups recurse into their own children. Generation needs a MiniLab object in
 * the scene and a Target on this object, whose codes string collects the sketch header, one
 * declaration per control, and a fixed setup and loop before Set is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.SceneManagement;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;

namespace MiniLab {
	public class Bench : BasicBehaviour {
		
		public bool saveBench;
		public bool loadBench;
		public bool generateCodes;
		[HideInInspector]
		public Target tg;
		[HideInInspector]
		public int iNow;
		
		/// <summary>
		/// Each flag is cleared as soon as it is seen, so a tick in the inspector runs its action
		/// once.
		/// </summary>
		void OnValidate () {
			if(saveBench) {
				saveBench=false;
				// Saving stops while the loader for this scene is attached, because its file is
				// the one that would be overwritten.
				if(GetComponent("Bench_"+SceneManager.GetActiveScene().name)!=null) {
					print("Error! A Bench loader with the scene name is found.");
					return;
				}
				if(this.transform.childCount==0) {
					print("Error! Nothing to save.");
					return;
				}
				
				FileStream fs=new FileStream(Application.dataPath+"/MiniLab/BenchFiles/Bench_"+SceneManager.GetActiveScene().name+".cs" ,FileMode.Create);
				StreamWriter writer =new StreamWriter(fs);
				
				// The generated Load declares one local per control type, which the controls'
				// SaveBench text assigns. It keeps tr as a cursor: each control's text moves tr to
				// its new object, and the line that follows steps back to the parent.
				writer.Write("using UnityEngine;\r\nusing UnityEngine.UI;\r\n\r\nusing MiniLab;\r\n\r\n"+
							"public class Bench_"+SceneManager.GetActiveScene().name+" : BasicBehaviour, BenchLoader {\r\n\r\n"+
				             "    public void Load () {\r\n\r\n"+
				             "        Label label;\r\n"+
				             "        Group group;\r\n"+
				             "        Dropdown dd;\r\n"+
				             "        Selector selector;\r\n"+
				             "        SlideBar slideBar;\r\n"+
				             "        Bar bar;\r\n"+
				             "        Check check;\r\n"+
				             "        TextPanel textPanel;\r\n"+
				             "        Push push;\r\n"+
				             "        RectTransform rtr;\r\n"+
				             "        Transform tr=transform;\r\n\r\n");
				
				foreach(Transform ch in transform) {
					ControlFace cf=ch.GetComponent<ControlFace>();
					if(cf!=null)  {
						cf.SaveBench(writer);
						writer.Write("\r\n\r\n       tr=tr.parent;\r\n");
					}
				}
				writer.Write("\r\n    }\r\n}");
				
				writer.Close();
			}
			
			if(loadBench) {
				loadBench=false;
				
				BenchLoader loader=GetComponent<BenchLoader>();
				if(loader!=null) {
					// Removes the current children before the loader builds the layout again. Edit mode
					// refuses Destroy, so there the editor destroys them once OnValidate is done.
					foreach(Transform ch in transform)
						if(Application.isPlaying) Destroy(ch.gameObject, 0);
						else UnityEditor.EditorApplication.delayCall+=()=>DestroyImmediate(ch.gameObject);
					loader.Load();
				} else {
					print("Error! No BenchLoader found.");
				}
			}
			
			if(generateCodes) {
				generateCodes=false;
				
				MiniLab.lab=FindObjectOfType<MiniLab>();
				MiniLab.lab.bench=GetComponent<Bench>();
				
				tg=GetComponent<Target>();
				EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());

				tg.codes="#include <MiniLab.h>\r\n"+
						 "String title=\""+SceneManager.GetActiveScene().name+"\";\r\n\r\n";
				
				// A fresh list restarts ids at 0, and SetID runs before GenerateCodes because the
				// generated declarations use the id.
				MiniLab.lab.io=new List<Control>();
				foreach(Transform ch in transform) {
					ControlFace cf=ch.GetComponent<ControlFace>();
					if(cf!=null) {
						cf.SetID();
						cf.GenerateCodes(null);
					}
				}
				
				tg.codes+="\r\nvoid setup () {\r\n\r\n"+
						  "   Serial.begin("+MiniLab.lab.BaudRate+");\r\n\r\n"+
						  "}\r\n\r\nvoid loop () {\r\n\r\n"+
						  "   delay(100);\r\n\r\n"+
						  "   if(Serial.available()==0) return;\r\n"+
						  "   int id=MiniLab.readInt();\r\n"+
						  "   if(id==MiniLab.id_start) {\r\n"+
						  "      if(!MiniLab.checkTitle(title)) return;\r\n\r\n"+
						  "      return;\r\n"+
						  "   }\r\n\r\n"+
						  "}";

				tg.Set();
			}
			
			GetComponent<RectTransform>().hideFlags=HideFlags.NotEditable;
			GetComponent<Canvas>().hideFlags=HideFlags.NotEditable;
			GetComponent<CanvasScaler>().hideFlags=HideFlags.NotEditable;
			GetComponent<GraphicRaycaster>().hideFlags=HideFlags.NotEditable;
		}
		
	}
}
