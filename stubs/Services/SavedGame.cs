// Stand-in for Google Play Games' saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is a file in a folder beside
// the save folder (Application.persistentDataPath + "_cloud"), so a save followed by a load gives the bytes back. Callbacks answer at once.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}

	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata
	{
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}

	public class SavedGameMetadataUpdate
	{
		internal TimeSpan? PlayedTime { get; private set; }
		internal string Description { get; private set; }

		SavedGameMetadataUpdate() { }

		public class Builder
		{
			TimeSpan? playedTime;
			string description;

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				playedTime = newPlayedTime;
				return this;
			}

			public Builder WithUpdatedDescription(string newDescription)
			{
				description = newDescription;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
				update.PlayedTime = playedTime;
				update.Description = description;
				return update;
			}
		}
	}

	sealed class SavedGameMetadata : ISavedGameMetadata
	{
		internal readonly string Filename;

		internal SavedGameMetadata(string filename)
		{
			Filename = filename;
		}
	}

	sealed class SavedGameClient : ISavedGameClient
	{
		readonly PlayGamesPlatform platform;

		internal SavedGameClient(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		// Beside the save folder, named after it.
		static string Folder
		{
			get { return Application.persistentDataPath.TrimEnd('/', '\\') + "_cloud"; }
		}

		static string PathOf(ISavedGameMetadata metadata)
		{
			return Path.Combine(Folder, ((SavedGameMetadata)metadata).Filename);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!platform.SignedIn)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			callback(SavedGameRequestStatus.Success, new SavedGameMetadata(filename));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!platform.SignedIn)
			{
				callback(SavedGameRequestStatus.AuthenticationError, metadata);
				return;
			}
			// updateForMetadata is ignored, so played time and description are never stored.
			// Google Play Games writes both into the save's metadata along with the bytes.
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
			callback(SavedGameRequestStatus.Success, metadata);
		}

		// A save that was opened but never written reads as no bytes.
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!platform.SignedIn)
			{
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			string path = PathOf(metadata);
			completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
		}

		// No one is there to pick a save: the UI closes without a choice.
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			callback(SelectUIStatus.UserClosedUI, null);
		}
	}
}
