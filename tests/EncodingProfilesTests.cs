/*
 * Tests the encoding-profiles data model as the component builds it: the shipped profile file is
 * read from beside the test assembly, and changes are saved into a fresh temp folder, so a second
 * Create call reloads whatever the first model saved. The two user prompts are lambdas: one
 * answers the save question with saveAnswer and counts how often it is asked, and the other
 * returns nameAnswer for every name prompt. Each test drives selection, temporary and user-defined
 * qualities, custom profiles and options, then checks the selected names, the quality list and the
 * PropertyChanged notices gathered by Changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EncodingProfiles;
using Xunit;

namespace CytaRo.Tests
{
    public class EncodingProfilesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder; Dispose
        /// deletes it together with its contents.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ep" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Returned by the save-quality prompt; it stays false until a test sets it, so by default
        /// the answer is no.
        /// </summary>
        private bool saveAnswer;
        /// <summary>
        /// Returned by every name prompt, and the proposed name is ignored; it stays null until a
        /// test sets it.
        /// </summary>
        private string nameAnswer;
        private int saveQuestions;

        /// <summary>the model as the component builds it, over the shipped data file, saving into a temp folder</summary>
        private EncodingProfilesDataModel Create()
        {
            // The read path and the save path differ, so the model starts from the shipped data
            // and writes only into the test's folder.
            return EncodingProfilesComponent.CreateDataModel(Path.Combine(AppContext.BaseDirectory, "EncodingProfiles.xml"),
                Path.Combine(dir, "EncodingProfiles.xml"), () => { saveQuestions++; return saveAnswer; }, proposed => nameAnswer);
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static IMetaProfile Meta(IEncodingProfilesDataModel model, string name)
        {
            return model.MetaProfilesList.FirstOrDefault(mp => mp.Name == name);
        }

        private static IEnumerable<IProfile> All(IList<IGroup> groups)
        {
            // A profile sits either in a category or directly in a group. Both kinds are gathered,
            // the category profiles before the group's own for each group.
            return groups.SelectMany(g => g.Categories.SelectMany(c => c.Profiles).Concat(g.Profiles));
        }

        private static List<string> Changes(IEncodingProfilesDataModel model)
        {
            List<string> names = new List<string>();
            // The handler is attached before the list is returned, so only notices raised after
            // this call are collected.
            model.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void ChooseQuality_ProfilesAndOptionFollow()
        {
            EncodingProfilesDataModel model = Create();
            // A fresh model opens in the simple view with the Standard quality.
            Assert.False(model.IsAdvancedView);
            Assert.Equal("Standard", model.SelectedMetaProfile.Name);
            // The slots show a profile's description, not its name: profile MP3 192 shows as MP3
            // 192 kbit/s.
            Assert.Equal("MP3 192 kbit/s", model.SelectedAudioProfile);
            List<string> changes = Changes(model);

            // Choosing a quality fills both slots from it and raises notices for the quality and
            // for the audio slot.
            model.SelectedMetaProfile = Meta(model, "High");
            Assert.Equal("MP3 320 kbit/s", model.SelectedAudioProfile);
            Assert.Equal("MP4 720p", model.SelectedVideoProfile);
            Assert.Contains("SelectedMetaProfile", changes);
            Assert.Contains("SelectedAudioProfile", changes);

            // video to audio only: the video slot holds an audio profile
            model.SelectedMetaProfile = Meta(model, "Audio only");
            // Audio only turns the video-to-audio option on, and since it is a saved quality no
            // temporary quality is made.
            Assert.True(model.VideoProfilesToAudioOnly);
            Assert.Equal("MP3 192 kbit/s", model.SelectedVideoProfile);
            Assert.False(model.IsTempMetaProfileSelected);
        }

        [Fact]
        public void SelectProfile_TempQuality_SavedOnYes()
        {
            EncodingProfilesDataModel model = Create();
            int count = model.MetaProfilesList.Count;
            // A profile that no saved quality uses creates a temporary quality, appended to the
            // list as one extra entry.
            model.selectProfile(true, All(model.getAudioProfiles()).First(p => p.Name == "MP3 256"));
            Assert.True(model.IsTempMetaProfileSelected);
            Assert.Equal(count + 1, model.MetaProfilesList.Count);
            Assert.Equal("MP3 256 kbit/s", model.SelectedAudioProfile);

            // back to a saved quality's values: that quality is selected again
            model.selectProfile(true, All(model.getAudioProfiles()).First(p => p.Name == "MP3 192"));
            Assert.Equal("Standard", model.SelectedMetaProfile.Name);
            // Picking 192 matched Standard again. Picking 256 once more leaves the count at count
            // + 1, so the temporary entry is reused rather than added a second time.
            model.selectProfile(true, All(model.getAudioProfiles()).First(p => p.Name == "MP3 256"));
            Assert.Equal(count + 1, model.MetaProfilesList.Count);

            // a name of only spaces is refused: the temp quality stays unsaved
            nameAnswer = "   ";
            model.saveCurrentTempMetaProfile(true);
            Assert.True(model.IsTempMetaProfileSelected);
            Assert.Equal(count + 1, model.MetaProfilesList.Count);

            saveAnswer = true;
            nameAnswer = "Mine";
            // With a yes and a name, the temporary quality becomes user-defined and stays in the
            // same slot at index count, keeping the profile name it was made from.
            model.promptUserToSaveCurrentTempMetaProfileIfNeeded();
            IMetaProfile mine = model.SelectedMetaProfile;
            Assert.Equal("Mine", mine.Name);
            Assert.True(mine.IsUserDefined);
            Assert.Equal("MP3 256", mine.AudioProfileName);
            Assert.Same(mine, model.MetaProfilesList[count]);
            Assert.False(model.IsTempMetaProfileSelected);

            // Nothing temporary is left, so the prompt is skipped and saveQuestions stays at 1.
            model.promptUserToSaveCurrentTempMetaProfileIfNeeded();
            Assert.Equal(1, saveQuestions);
        }

        [Fact]
        public void SelectProfile_TempQuality_DroppedOnNo()
        {
            EncodingProfilesDataModel model = Create();
            int count = model.MetaProfilesList.Count;
            model.SelectedMetaProfile = Meta(model, "High");
            // Changing only the video profile of High is enough to make a temporary quality.
            model.selectProfile(false, All(model.getVideoProfiles()).First(p => p.Name == "MKV 1080p"));
            Assert.True(model.IsTempMetaProfileSelected);

            saveAnswer = false;
            // Answering no drops the temporary quality and restores the quality selected before
            // it, with its video profile. The fresh Create below shows nothing was saved.
            model.promptUserToSaveCurrentTempMetaProfileIfNeeded();
            Assert.Equal("High", model.SelectedMetaProfile.Name);
            Assert.Equal("MP4 720p", model.SelectedVideoProfile);
            Assert.Equal(count, model.MetaProfilesList.Count);
            Assert.False(model.IsTempMetaProfileSelected);
            Assert.Equal(count, Create().MetaProfilesList.Count);
        }

        [Fact]
        public void RenameAndDeleteUserQuality_SelectedFallsBack()
        {
            EncodingProfilesDataModel model = Create();
            // FLAC creates a temporary quality, and renaming it names and saves it at the end of
            // the list.
            model.selectProfile(true, All(model.getAudioProfiles()).First(p => p.Name == "FLAC"));
            nameAnswer = "Archive";
            model.renameUserDefinedMetaProfile(model.SelectedMetaProfile);
            IMetaProfile archive = model.SelectedMetaProfile;
            Assert.Equal("Archive", archive.Name);
            Assert.Equal("FLAC", archive.AudioProfileName);
            Assert.Equal(model.MetaProfilesList.Count - 1, model.MetaProfilesList.IndexOf(archive));

            // a taken name gets a number; built-in qualities are neither renamed nor deleted
            nameAnswer = "High";
            // High is already a built-in quality's name, so the new name gets the suffix " 2". A
            // whitespace name then leaves the name unchanged.
            model.renameUserDefinedMetaProfile(archive);
            Assert.Equal("High 2", model.SelectedMetaProfile.Name);
            nameAnswer = "   ";
            model.renameUserDefinedMetaProfile(model.SelectedMetaProfile);
            Assert.Equal("High 2", model.SelectedMetaProfile.Name);
            model.renameUserDefinedMetaProfile(Meta(model, "Small"));
            model.deleteUserDefinedMetaProfile(Meta(model, "Small"));
            Assert.NotNull(Meta(model, "Small"));

            // Deleting the selected user quality selects Standard again, and the reload shows it
            // is gone from the saved file too.
            model.deleteUserDefinedMetaProfile(model.SelectedMetaProfile);
            Assert.Equal("Standard", model.SelectedMetaProfile.Name);
            Assert.Null(Meta(model, "High 2"));
            Assert.Null(Meta(Create(), "High 2"));
        }

        [Fact]
        public void CreateEditDeleteCustomProfile()
        {
            EncodingProfilesDataModel model = Create();
            nameAnswer = "My MP3";
            // The first flag means audio and the second leaves the video slot alone. The copy
            // lands at index 2 of the first audio category, is editable and becomes the audio
            // selection.
            model.createNewCustomProfile(true, false, "MP3 192");
            ICategory category = model.getAudioProfiles()[0].Categories[0];
            IProfile created = category.Profiles.First(p => p.Name == "My MP3");
            Assert.Equal(2, category.Profiles.IndexOf(created));
            Assert.False(created.IsReadOnly);
            Assert.Equal("My MP3", model.SelectedAudioProfile);

            // from the bottom item: an empty profile in the custom group, chosen for video files
            nameAnswer = "MP3 192 kbit/s";
            // "MP3 192 kbit/s" is already in use as a description, so the name gets " 2". With no
            // source profile, the new one goes into the last group's own profile list as its only
            // member, and the true flag puts it in the video slot.
            model.createNewCustomProfile(true, true, null);
            Assert.Equal("MP3 192 kbit/s 2", model.getAudioProfiles().Last().Profiles.Single().Name);
            Assert.Equal("MP3 192 kbit/s 2", model.SelectedVideoProfile);

            // a name of only spaces is refused: no profile is made, the choice stays
            int profiles = All(model.getAudioProfiles()).Count();
            nameAnswer = "   ";
            model.createNewCustomProfile(true, false, "MP3 192");
            Assert.Equal(profiles, All(model.getAudioProfiles()).Count());
            Assert.Equal("My MP3", model.SelectedAudioProfile);

            nameAnswer = "Voice";
            // The name prompt supplies the new description here. The read-only MP3 192 keeps its
            // description when edited.
            model.editProfile(true, false, "My MP3");
            Assert.Equal("Voice", All(model.getAudioProfiles()).First(p => p.Name == "My MP3").Description);
            model.editProfile(true, false, "MP3 192");
            Assert.Equal("MP3 192 kbit/s", All(model.getAudioProfiles()).First(p => p.Name == "MP3 192").Description);

            // deleting the chosen profiles: their slots fall back to an existing profile, and say so
            List<string> changes = Changes(model);
            // Deleting the selected audio profile makes the slot fall back to MP3 192 and raises a
            // notice. The video slot does the same for the second profile, and a reload shows the
            // fallback was saved.
            model.deleteProfile(true, "My MP3");
            Assert.Equal("MP3 192 kbit/s", model.SelectedAudioProfile);
            Assert.Contains("SelectedAudioProfile", changes);
            model.deleteProfile(true, "MP3 192 kbit/s 2");
            Assert.Equal("MP3 192 kbit/s", model.SelectedVideoProfile);
            Assert.Contains("SelectedVideoProfile", changes);
            Assert.Equal("MP3 192 kbit/s", Create().SelectedAudioProfile);
            // MP3 128 is built in and survives the delete.
            model.deleteProfile(true, "MP3 128");
            Assert.DoesNotContain(All(model.getAudioProfiles()), p => p.Name == "My MP3");
            Assert.Contains(All(model.getAudioProfiles()), p => p.Name == "MP3 128");
        }

        [Fact]
        public void Options_NotifyOnlyOnChange()
        {
            EncodingProfilesDataModel model = Create();
            List<string> changes = Changes(model);
            // EnableConvert starts true, so setting the same value raises no notice.
            model.EnableConvert = true;
            Assert.Empty(changes);
            model.EnableConvert = false;
            Assert.Equal(new[] { "EnableConvert" }, changes);

            changes.Clear();
            // The video-to-audio option starts false, so setting false is silent too. Turning it
            // on makes the current selection a temporary quality marked as video-to-audio.
            model.VideoProfilesToAudioOnly = false;
            Assert.Empty(changes);
            model.VideoProfilesToAudioOnly = true;
            Assert.Contains("VideoProfilesToAudioOnly", changes);
            Assert.True(model.IsTempMetaProfileSelected);
            Assert.True(model.SelectedMetaProfile.IsVideoToAudioOnly);
        }

        [Fact]
        public void SaveAndReload_KeepsProfilesQualitiesAndOptions()
        {
            EncodingProfilesDataModel model = Create();
            nameAnswer = "Speech";
            model.createNewCustomProfile(true, false, "MP3 128");
            // No explicit save call is made; the reload below sees every change, so each of these
            // calls saves on its own.
            model.IsAdvancedView = true;
            model.EnableConvert = false;

            EncodingProfilesDataModel reloaded = Create();
            Assert.True(reloaded.IsAdvancedView);
            Assert.False(reloaded.EnableConvert);
            Assert.Equal("Speech", reloaded.SelectedAudioProfile);
            // The temporary quality made by the new profile is stored as well and comes back
            // selected.
            Assert.True(reloaded.IsTempMetaProfileSelected);
            Assert.Equal(model.MetaProfilesList.Select(mp => mp.Name), reloaded.MetaProfilesList.Select(mp => mp.Name));
            Assert.Equal(All(model.getAudioProfiles()).Select(p => p.Name), All(reloaded.getAudioProfiles()).Select(p => p.Name));
            Assert.Equal(All(model.getVideoProfiles()).Count(), All(reloaded.getVideoProfiles()).Count());

            // the unsaved quality from the last run is asked about again
            reloaded.promptUserToSaveCurrentTempMetaProfileIfNeeded();
            // saveAnswer is still false, so the temporary quality is dropped and Standard returns;
            // this is the first save question the test triggers.
            Assert.Equal("Standard", reloaded.SelectedMetaProfile.Name);
            Assert.Equal(1, saveQuestions);
        }
    }
}
