/*
 * On-screen log viewer built with Unity's immediate-mode GUI. While enabled it receives Unity log
 * messages through the registered callback and appends text, stack trace and type to three
 * parallel lists. It draws these in a draggable, scrollable window with a stack-trace window
 * docked beneath it. Clicking an entry stores its position in index, which DrawStacks and
 * RecalculateStackHeight read; -1 means nothing is selected. Awake creates the lists before
 * messages can arrive, and Start computes the layout rectangles that OnGUI, DrawLogs and the
 * height recalculations reuse.
 */
using UnityEngine;
using System.Collections;

public class DebugConsole : MonoBehaviour
{
	public enum Status
	{
		/// <summary>
		/// Off and On are negatives of each other, so the "_" button toggles between them by
		/// negating the value.
		/// </summary>
		Off = -1,
		On = 1
	}

	public Status status;

	/// <summary>
	/// While false, HandleLog drops incoming messages; the Update toggle in the log window sets it.
	/// </summary>
	private bool update = true;
	private int index;
	
	// for saving
	private System.Collections.Generic.List<string> logs;
	private System.Collections.Generic.List<string> stacks;
	private System.Collections.Generic.List<LogType> types;
	
	// ui property
	public Vector2 size = new Vector2(480.0f, 360.0f);
	private Rect logRect = new Rect(20.0f, 20.0f, 0.0f, 0.0f);
	private bool autoScroll;
	
	// stack trace window
	protected Rect stackRect;
	
	// render view
	public Rect logPosition;
	public Rect stackPosition;
	public Rect logViewRect;
	public Rect stackViewRect;
	public Vector2 logScrollPosition = Vector2.zero;
	public Vector2 stackScrollPosition = Vector2.zero;
	public float padding = 10.0f;
	
	// render property
	public int fontSize = 14;
	public GUIStyle systemStyle;
	public GUIStyle logStyle;
	public GUIStyle stackStyle;
	
	void OnEnable() {
		// This API holds one log callback, so enabling replaces any earlier handler and disabling
		// clears it.
		Application.RegisterLogCallback(HandleLog);
	}
	
	void OnDisable() {
		Application.RegisterLogCallback(null);
	}
	
	public void HandleLog(string logString, string stackTrace, LogType type) {
		if(!update) return;
		
		// The three lists are appended together, so one position addresses the text, stack and
		// type of the same message.
		logs.Add(logString);
		stacks.Add(stackTrace);
		types.Add(type);
		
		// 重新计算Height
		RecalculateLogHeight();
	}
	
	// 初始化参数
	void Awake() {
		// Awake runs before OnEnable, so the lists exist before the first message can be
		// delivered.
		logs = new System.Collections.Generic.List<string>();
		stacks = new System.Collections.Generic.List<string>();
		types = new System.Collections.Generic.List<LogType>();
	}
	
	void Start() {
		status = Status.On;
		
		// 选择
		index = -1;
		
		logRect.width = size.x;
		logRect.height = size.y;
		
		// stack
		stackRect = new Rect(logRect);
		// The stack window starts directly below the log window at half its height; for example,
		// size 480x360 gives a 480x180 window at y 380.
		stackRect.y += logRect.height;
		stackRect.height *= 0.5f;
		
		systemStyle = new GUIStyle();
		systemStyle.normal.textColor = Color.white;
		systemStyle.fontSize = fontSize;
		systemStyle.fontStyle = FontStyle.Bold;
		systemStyle.wordWrap = true;
		
		logStyle = new GUIStyle();
		logStyle.fontSize = fontSize;
		logStyle.wordWrap = true;
		
		stackStyle = new GUIStyle();
		stackStyle.fontSize = fontSize;
		stackStyle.wordWrap = true;
		
		// position
		logPosition = new Rect();
		logPosition.x = padding;
		// 20 reserves the title bar. With padding 10 and size 480x360 the log area becomes (10,
		// 30, 460, 290), since the extra 50 leaves room for the title and the button row.
		logPosition.y = 20.0f + padding;
		logPosition.width = logRect.width - padding * 2;
		logPosition.height = logRect.height - 50.0f - padding * 2;
		
		stackPosition = new Rect();
		stackPosition.x = padding;
		stackPosition.y = 20.0f + padding;
		stackPosition.width = stackRect.width - padding * 2;
		stackPosition.height = stackRect.height - 20.0f - padding * 2;
		
		logViewRect = new Rect(logPosition);
		// 20 is left for the vertical scrollbar. The height starts at 0 and the recalculate
		// methods grow it as content arrives.
		logViewRect.width -= 20.0f;
		logViewRect.height = 0.0f;

		stackViewRect = new Rect(stackPosition);
		stackViewRect.width -= 20.0f;
		stackViewRect.height = 0.0f;
	}
	
	void OnGUI() {
		GUI.enabled = true;
		
		switch(status) {
		case Status.Off:
			{
				// Collapsed mode shrinks the log window to a height of 50, enough for the title
				// and buttons, and draws no stack window.
				logRect = new Rect(logRect.x, logRect.y, size.x, 50.0f);
				logRect = GUI.Window(0, logRect, DoLogWindow, "Debug Console [Log]");
				break;

			}
		case Status.On:
			{
				logRect = new Rect(logRect.x, logRect.y, size.x, size.y);
				logRect = GUI.Window(0, logRect, DoLogWindow, "Debug Console [Log]");
				stackRect = GUI.Window(2, stackRect, DoStackWindow, "[Stack Trace]");
				break;
			}
		}

	}
	
	private void DoLogWindow(int windowID) {
		// The drag strip covers the title bar except its right 40 pixels, so the two buttons there
		// stay clickable.
		GUI.DragWindow(new Rect(0.0f, 0.0f, logRect.width - 40.0f, 20.0f));
		
		// _ button
		Rect buttonRect = new Rect(logRect.width - 40.0f, 0.0f, 20.0f, 20.0f);
		if(GUI.Button(buttonRect, "_", systemStyle)) {
			status = (Status)(-((int)status));
		}
		
		// x button
		buttonRect = new Rect(logRect.width - 20.0f, 0.0f, 20.0f, 20.0f);
		if(GUI.Button(buttonRect, "x", systemStyle)) {
			// Disabling the component stops OnGUI, and through OnDisable it also unregisters the
			// log callback.
			this.enabled = false;
		}
		
		// clear button
		buttonRect = new Rect(10.0f, logRect.height - 30.0f, 90.0f, 20.0f);
		if(GUI.Button(buttonRect, "Clear")) {
			Clear();
		}
		
		// update button
		buttonRect = new Rect(110.0f, logRect.height - 30.0f, 90.0f, 20.0f);
		update = GUI.Toggle(buttonRect, update, "Update");
		
		// autoscroll button
		buttonRect = new Rect(210.0f, logRect.height - 30.0f, 90.0f, 20.0f);
		autoScroll = GUI.Toggle(buttonRect, autoScroll, "AutoScroll");
		
		// In collapsed mode only the buttons are drawn.
		if(status == Status.Off) return;
		
		// 开始ScrollView
		logScrollPosition = GUI.BeginScrollView(logPosition, logScrollPosition, logViewRect);
		Rect viewRect = new Rect(logViewRect.x, logViewRect.y, logViewRect.width, logViewRect.height);
		GUI.BeginGroup(viewRect);
		DrawLogs();
		GUI.EndGroup();
		// 结束ScrollView
		GUI.EndScrollView();
	}
	
	public void DrawLogs() {
		Rect labelRect = new Rect(0.0f, 0.0f, logViewRect.width, 0.0f);
		for(int i = 0; i < logs.Count; i++) {
			// Each entry is measured separately and stacked downward, so a long message wraps onto
			// several lines without overlapping the next one.
			labelRect.height = logStyle.CalcHeight(new GUIContent(logs[i]), logViewRect.width);
			switch(types[i]) {
			// 白色
			case LogType.Assert:
			case LogType.Log:
				// The shared logStyle colour is rewritten before every entry, so each label takes
				// the colour of its own log type.
				logStyle.normal.textColor = Color.white;
				break;

			// 红色
			case LogType.Error:
			case LogType.Exception:
				logStyle.normal.textColor = Color.red;
				break;
				
			// 黄色
			case LogType.Warning:
				logStyle.normal.textColor = Color.yellow;
				break;
			}

			if(GUI.Button(labelRect, logs[i], logStyle)) {
				index = i;
				// Selecting an entry resizes the stack view to fit that entry's trace.
				RecalculateStackHeight();
			}
			labelRect.y += labelRect.height;
		}
	}
	
	private void DoStackWindow(int windowID) {
		// Re-docking on every draw keeps the stack window under the log window after the log
		// window is dragged.
		stackRect.x = logRect.x;
		stackRect.y = logRect.y + logRect.height;
		
		// 开始ScrollView
		stackScrollPosition = GUI.BeginScrollView(stackPosition, stackScrollPosition, stackViewRect);
		Rect viewRect = new Rect(stackViewRect.x, stackViewRect.y, stackViewRect.width, stackViewRect.height);
		GUI.BeginGroup(viewRect);
		DrawStacks();
		GUI.EndGroup();
		// 结束ScrollView
		GUI.EndScrollView();
	}
	
	public void DrawStacks() {
		// With nothing selected, including right after Clear, the trace view stays empty.
		if(index == -1) return;
		
		Rect labelRect = new Rect(0.0f, 0.0f, stackViewRect.width, 0.0f);
		labelRect.height = stackStyle.CalcHeight(new GUIContent(stacks[index]), stackViewRect.width);

		switch(types[index]) {
		// 白色
		case LogType.Assert:
		case LogType.Log:
			stackStyle.normal.textColor = Color.white;
			break;

		// 红色
		case LogType.Error:
		case LogType.Exception:
			stackStyle.normal.textColor = Color.red;
			break;
			
		// 黄色
		case LogType.Warning:
			stackStyle.normal.textColor = Color.yellow;
			break;
		}
		GUI.TextArea(labelRect, stacks[index], stackStyle);
	}
	
	public void Clear() {
		// index is reset so that no draw call reads a position in the emptied lists.
		index = -1;
		logs.Clear();
		stacks.Clear();
		types.Clear();
		logViewRect.height = 0;
		stackViewRect.height = 0;
	}
	
	// 重新计算Log的Height
	public void RecalculateLogHeight() {
		GUIContent content = new GUIContent();
		foreach(string text in logs) {
			// Each entry is prefixed with a newline, so the measured text has one more line than
			// there are messages.
			content.text = content.text + "\n" + text;
		}
		// 根据Text的内容计算Height
		logViewRect.height = logStyle.CalcHeight(content, logViewRect.width);
		// With AutoScroll on, the view scrolls so its bottom meets the end of the content. For
		// example, content 600 and viewport 290 give a scroll offset of 310; with AutoScroll off
		// the current offset is kept.
		logScrollPosition.y = autoScroll ? logViewRect.height - logPosition.height : logScrollPosition.y;
	}
	
	// 重新计算Stack的Height
	public void RecalculateStackHeight() {
		if(index == -1)
		{
			return;
		} else {
			GUIContent content = new GUIContent();
			content.text += stacks[index];
			stackViewRect.height = stackStyle.CalcHeight(content, stackViewRect.width);
		}
	}
}
