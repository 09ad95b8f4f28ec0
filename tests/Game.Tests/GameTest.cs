/*
 * Gives each test an isolated world and save folder. The constructor clears engine and service
 * state, creates a unique temporary folder and points the persistent data path at it; Dispose
 * clears the state again and deletes that folder. The factory helpers build tagged game objects
 * and attach the child objects that Message and Fader use. The file helpers write and read
 * binary-serialized saves in the same folder, so tests can seed or inspect saved data.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh world, a fresh save folder, and the persistent objects of the Init
/// scene (GlobalControll, Language, Message, Fader) made the way the scene would make them.
/// </summary>
public abstract partial class GameTest : IDisposable
{
	protected readonly string SaveDir;

	protected GameTest()
	{
		// Both hosts are reset before any objects are made, so each test starts from empty state.
		EngineHost.Reset();
		ServicesHost.Reset();
		// The GUID in "N" form is 32 hex digits with no dashes, giving every test its own folder
		// under the temp path.
		SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		EngineHost.PersistentDataPath = SaveDir;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		ServicesHost.Reset();
		// Only an IOException is swallowed, so a locked or missing folder doesn't fail the test;
		// other exceptions still propagate.
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}

	protected static GameObject Go(string name, string tag = null, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	protected static T Add<T>(string name, string tag = null, GameObject parent = null) where T : Component
	{
		return Go(name, tag, parent).AddComponent<T>();
	}

	protected static Camera MakeCamera()
	{
		return Add<Camera>("Main Camera", "MainCamera");
	}

	protected static GlobalControll MakeGlobal()
	{
		return Add<GlobalControll>("GlobalControll", "GlobalControll");
	}

	protected static SelectLanguage MakeLanguage()
	{
		return Add<SelectLanguage>("Language", "Language");
	}

	protected static Message MakeMessage()
	{
		Message message = Add<Message>("Message", "Message");
		// The panel is a child of Message and Question is a child of the panel, so deactivating
		// the panel below also hides Question.
		message.messageGo = Go("MessagePanel", null, message.gameObject);
		message.messageText = message.messageGo.AddComponent<Text>();
		message.questionGo = Go("Question", null, message.messageGo);
		message.messageGo.SetActive(false);
		return message;
	}

	protected static Fader MakeFader()
	{
		Fader fader = Add<Fader>("Fader", "Fader");
		fader.faderImage = Go("FaderImage", null, fader.gameObject).AddComponent<Image>();
		fader.text = Go("FaderText", null, fader.gameObject).AddComponent<Text>();
		return fader;
	}

	protected string PathOf(string file) => Path.Combine(SaveDir, file);

	protected bool Saved(string file) => File.Exists(PathOf(file));

	/// <summary>
	/// A zero-byte file makes Saved return true without holding any valid serialized content.
	/// </summary>
	protected void Touch(string file) => File.WriteAllBytes(PathOf(file), new byte[0]);

	protected void WriteSave(string file, object value)
	{
		// File.Create overwrites any existing file with the same name.
		using (FileStream stream = File.Create(PathOf(file)))
			new BinaryFormatter().Serialize(stream, value);
	}

	protected T ReadSave<T>(string file)
	{
		// The cast throws InvalidCastException if the stored object is not a T.
		using (FileStream stream = File.OpenRead(PathOf(file)))
			return (T)new BinaryFormatter().Deserialize(stream);
	}
}
