/*
 * Keeps the game's audio settings (mute, effect volume, music volume) as child tree items, holds a
 * list of clips looked up by name, and plays them through two AudioSources on the main camera: a
 * looping music source on a child object and a one-shot effects source on the camera itself.
 * receiveEvent routes events by their "event" string to PlayMusic or PlaySFX. Those look up the
 * main camera through GameSceneFacade the first time and wire up the listener and sources. init
 * must run before anything else, so that the settings items exist. Muting fades Unity's global
 * listener volume by one step per call to update, so update has to be called repeatedly. Both
 * sources run at the music volume, so effects scale their one-shot volume to come out at the
 * effect volume.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TorroNor
{
    public class AudioFacade : TreeItem
    {

        /// <summary>
        /// Step applied to the global listener volume on each update call during a fade, so going
        /// from 1 to 0 takes 20 calls.
        /// </summary>
        private static float FADE_SPEED = 0.05f;

        /// <summary>
        /// Reads the stored music volume from its tree item; this and the other settings properties
        /// dereference items that only init assigns.
        /// </summary>
        public float musicVolume
        {
            get 
            { 
                return musicVolumeTreeItem.Value.Float;
            }
            set 
            {
                // Goes through setMusicVolume, so the value is clamped to [0.02, 1] and also
                // pushed to the music and effects sources.
                setMusicVolume(value);
            }
        }
        public float sfxVolume 
        {
            get
            {
                return sfxVolumeTreeItem.Value.Float;
            }
            set 
            {
                // Stored without clamping and not pushed to any source; it reaches playback only
                // through the one-shot scale computed in PlaySFX and setSFXClipOn.
                sfxVolumeTreeItem.Value.Float = value;
            }
        }
        public bool isMute
        {
            get
            {
                return muteTreeItem.Value.Bool;
            }
            set 
            {
                // Goes through setMute, so setting this starts a fade of the master volume instead
                // of muting at once.
                setMute(value);
            }
        }

        /// <summary>
        /// Created on the first add, so every lookup treats null as empty; duplicates and null
        /// entries are kept, and lookups skip nulls and match on clip name.
        /// </summary>
        private List<AudioClip> allAudio;
        private AudioSource primaryAudioSource;
        private AudioSource primaryMusicSource;
        private AudioListener primaryAudioListener;

        /// <summary>
        /// Settings stored as child items of this TreeItem, found or created by init.
        /// </summary>
        private TreeItem musicVolumeTreeItem;
        private TreeItem sfxVolumeTreeItem;
        private TreeItem muteTreeItem;

        // FADE behavior
        private bool isDecrementingMasterVolume;
        /// <summary>
        /// Set only by setMute, always one true and the other false; update clears each one when
        /// the volume reaches its end point.
        /// </summary>
        private bool isIncrementingMasterVolume;
        
        public AudioFacade()
        {
        }

        public override void init()
        {
            // An existing mute value is reapplied through setMute, which starts a fade toward
            // silence or full volume; a newly created item starts unmuted and sets no fade, so the
            // master volume stays as it is.
            muteTreeItem = getItem("isMute");
            if (muteTreeItem == null)
            {
                muteTreeItem = addItem(createTreeItem("isMute"));
                muteTreeItem.Value.Bool = false;
                muteTreeItem.Value.isDirty = false;
            }
            else
            {
                setMute(muteTreeItem.Value.Bool);
            }

            sfxVolumeTreeItem = getItem("sfxVolume");
            if (sfxVolumeTreeItem == null)
            {
                sfxVolumeTreeItem = addItem(createTreeItem("sfxVolume"));
                // Effect and music volumes default to 0.5 when absent; stored values are read back
                // without clamping.
                sfxVolumeTreeItem.Value.Float = 0.5f;
                sfxVolumeTreeItem.Value.isDirty = false;
            }

            musicVolumeTreeItem = getItem("musicVolume");
            if (musicVolumeTreeItem == null)
            {
                musicVolumeTreeItem = addItem(createTreeItem("musicVolume"));
                musicVolumeTreeItem.Value.Float = 0.5f;
                musicVolumeTreeItem.Value.isDirty = false;
            }
        }

        /// <summary>
        /// Appends every clip in the array; a null array throws in the foreach.
        /// </summary>
        public void addAudio(AudioClip[] audioArray)
        {
            if (allAudio == null)
            {
                allAudio = new List<AudioClip>();
            }
            foreach (AudioClip audioClip in audioArray)
            {
                allAudio.Add(audioClip);
            }
        }

        public void addClip(AudioClip clip)
        {
            if (allAudio == null)
            {
                allAudio = new List<AudioClip>();
            }
            allAudio.Add(clip);
        }

        /// <summary>
        /// Expects an "event" child holding a string; StopMusic, StopAll and any unknown name take
        /// no action here.
        /// </summary>
        public override void receiveEvent(TreeItem eventTreeItem)
        {
            switch (eventTreeItem.getItem("event").Value.String)
            {
                case "PlayMusic":
                    PlayMusic(eventTreeItem);
                    break;
                case "PlaySFX":
                    PlaySFX(eventTreeItem);
                    break;
                case "StopMusic":
                case "StopAll":
                    break;
            }
        }

        // public setters and getters
        ////////////////////////////////////////
        public void setMusicVolume(float volume)
        {
             // Mathf.Max(0.02f, ...) because bugs produced when volume is 0 or 1
            volume = Mathf.Min(1f, Mathf.Max(0.02f, volume));
            // Worked: -1 becomes 0.02 and 3 becomes 1. Both sources get this volume, because
            // effects play on the effects source with a one-shot scale computed against it.
            musicVolumeTreeItem.Value.Float = volume;
            if (primaryMusicSource != null) primaryMusicSource.volume = volume;
            if (primaryAudioSource != null) primaryAudioSource.volume = volume;
        }

        public void setMute(bool isMute)
        {
            muteTreeItem.Value.Bool = isMute;
            // Muting starts a fade down and unmuting starts a fade up; the volume itself moves
            // only in update.
            isDecrementingMasterVolume = isMute;
            isIncrementingMasterVolume = !isMute;
        }

        public void update()
        {
            // AudioListener.volume is Unity's global master volume, so a fade affects every source
            // in the scene, not only the two owned here.
            if (isDecrementingMasterVolume && AudioListener.volume > 0f)
            {
                AudioListener.volume =  Mathf.Max(0f, AudioListener.volume - FADE_SPEED);
                // The flag stays set until exactly 0 is reached, which Mathf.Max ensures after
                // enough steps; the fade up below ends the same way at 1.
                isDecrementingMasterVolume = AudioListener.volume != 0f;
            }

            if (isIncrementingMasterVolume && AudioListener.volume < 1f)
            {
                AudioListener.volume =  Mathf.Min(1f, AudioListener.volume + FADE_SPEED);
                isIncrementingMasterVolume = AudioListener.volume != 1f;
            }
        }

        // public "audio settings" handlers
        ////////////////////////////////////////
        private bool getPrimaryAudioSource()
        {
            if (primaryAudioSource != null)
            {
                return true;
            }

            // The first caller wires the listener and both sources onto the main camera; later
            // calls return at once because primaryAudioSource is then set.
            Camera mainCamera = Facades<GameSceneFacade>.Instance.getMainCamera();
            if (mainCamera != null)
            {
                setMainCamera(mainCamera);
                return true;
            }
            
            Debug.LogWarning("AudioFacade: Main Camera was null.");
            return false;
        }
        /// <summary>
        /// Puts a listener and both sources on the camera's object.
        /// </summary>
        public void setMainCamera(Camera mainCamera)
        {
            setPrimaryAudioListener(mainCamera.gameObject);
            setPrimaryAudioSource(mainCamera.gameObject);
        }
        public void setPrimaryAudioListener(GameObject gameObject)
        {
            // Reuses an existing listener and adds one only when the object has none.
            primaryAudioListener = gameObject.GetComponent<AudioListener>();
            if (primaryAudioListener == null)
            {
                primaryAudioListener = gameObject.AddComponent<AudioListener>();
            }
        }

        public void setPrimaryAudioSource(GameObject gameObject)
        {
            // Music plays from a child object named "Primary Music Source", found or created at
            // the parent's position and parented to it so it follows the object; effects play from
            // an AudioSource on the object itself.
            Transform musicSourceTransform = gameObject.transform.FindChild("Primary Music Source");
            if (musicSourceTransform == null)
            {
                musicSourceTransform = new GameObject().transform;
                musicSourceTransform.gameObject.name = "Primary Music Source";
                musicSourceTransform.position = gameObject.transform.position;
                musicSourceTransform.parent = gameObject.transform;
            }

            primaryMusicSource = musicSourceTransform.audio;
            if (primaryMusicSource == null)
            {
                primaryMusicSource = musicSourceTransform.gameObject.AddComponent<AudioSource>();
            }
            // Applies the music volume and turns looping on.
            setPrimaryMusicSource(primaryMusicSource);

            
            primaryAudioSource = gameObject.GetComponent<AudioSource>();
            if (primaryAudioSource == null)
            {
                primaryAudioSource = gameObject.AddComponent<AudioSource>();
            }
            // The AudioSource overload sets this source to the music volume with no looping.
            setPrimaryAudioSource(primaryAudioSource);
        }
        public void setPrimaryAudioSource(AudioSource audioSource)
        {
            this.primaryAudioSource = audioSource;
            // The effects source also runs at music volume, and PlaySFX compensates for this
            // through the one-shot scale.
            primaryAudioSource.volume = musicVolume;
            primaryAudioSource.loop = false;
        }
        public void setPrimaryMusicSource(AudioSource audioSource)
        {
            this.primaryMusicSource = audioSource;
            primaryMusicSource.volume = musicVolume;
            primaryMusicSource.loop = true;
        }

        public void setPrimaryAudioListener(AudioListener audioListener)
        {
            this.primaryAudioListener = audioListener;
        }

        /// <summary>
        /// Starts the first clip with the given name on the given source. If that clip is already
        /// assigned it is left alone, so the track does not restart. No match does nothing.
        /// </summary>
        public void setMusicClipOn(AudioSource source, string musicId)
        {
            if (allAudio == null)
            {
                return;
            }

            foreach (AudioClip audioClip in allAudio)
            {
                if (audioClip != null && musicId == audioClip.name)
                {
                    if (source.clip == audioClip) break;        // because the music is already playing
                    source.clip = audioClip;
                    source.volume = musicVolume;
                    source.Play();
                    break;
                }
            }
        }

        public void setSFXClipOn(AudioSource source, string clipId)
        {
            if (allAudio == null)
            {
                return;
            }

            foreach (AudioClip audioClip in allAudio)
            {
                if (audioClip != null && clipId == audioClip.name)
                {
                    // Divides out the source's own volume, because PlayOneShot multiplies its
                    // scale by it: a source volume of 0.5 and an sfxVolume of 0.5 give scale 1,
                    // heard at 0.5. A silent source gets scale 0. Unlike setMusicClipOn, this
                    // plays every clip with the name.
                    float volumeNeeded = source.volume == 0 ? 0 : 1 / source.volume * sfxVolume;
                    source.PlayOneShot(audioClip, volumeNeeded);
                }
            }
        }

        /// <summary>
        /// Returns the first clip whose name matches, or null when none matches or nothing is
        /// registered.
        /// </summary>
        public AudioClip getClip(string clipId)
        {
            if (allAudio == null)
            {
                return null;
            }

            foreach (AudioClip audioClip in allAudio)
            {
                if (audioClip != null && clipId == audioClip.name)
                {
                    return audioClip;
                }
            }

            return null;
        }

        // event handlers
        ////////////////////////////////
        public void PlayMusic(TreeItem playEvent)
        {
            // A "game" item set to true suppresses playback; when it is absent or false, the
            // "musicName" string is played.
            TreeItem gameBoolTreeItem = playEvent.getItem("game");
            if (gameBoolTreeItem == null || !gameBoolTreeItem.Value.Bool)
            {
                //If not play music.
                PlayMusic(playEvent.getItem("musicName").Value.String);
            }
        }

        public void PlaySFX(TreeItem playEvent) 
        { 
            PlaySFX(playEvent.getItem("SFXName").Value.String);
        }

        /// <summary>
        /// Each matching clip is passed to PlayMusic in turn on the same source, so with duplicate
        /// names the last one is left playing.
        /// </summary>
        public void PlayMusic(string audioName)
        {
            // Connects to the main camera on first use; playback is skipped when no camera is
            // found.
            if (!getPrimaryAudioSource())
            {
                return;
            }

            if (allAudio == null)
            {
                return;
            }

            foreach (AudioClip audioClip in allAudio)
            {
                if (audioClip != null && audioClip.name == audioName)
                {
                    PlayMusic(audioClip);
                }
            }
        }
        /* Music is different from the other sounds, in this it will have a clip attached and 
         * will loop this clip if on. */
        public void PlayMusic(AudioClip music)
        {
            // Needs primaryMusicSource set beforehand, because this overload does no camera
            // lookup; assigning a clip and calling Play restarts the track even if it is already
            // playing.
            primaryMusicSource.clip = music;
            primaryMusicSource.volume = musicVolume;
            primaryMusicSource.loop = true;
            primaryMusicSource.Play();
        }


        public void PlaySFX(string audioName)
        {
            if (!getPrimaryAudioSource())
            {
                return;
            }

            if (allAudio == null)
            {
                return;
            }

            foreach (AudioClip audioClip in allAudio)
            {
                // Stops at the first match; a warning is logged only when nothing matches.
                if (audioClip != null && audioClip.name == audioName)
                {
                    PlaySFX(audioClip);

                    return;
                }
            }
            Debug.LogWarning("AudioFacade: Unable to find clip [" + audioName + "]");
        }

        public void PlaySFX(AudioClip sfx)
        {
            // Same compensation as setSFXClipOn, using musicVolume as the effects source volume:
            // music 0.25 and sfx 0.5 give scale 2, heard at 0.5. A stored music volume of 0, which
            // can only come from init's unclamped read, gives silence. Needs primaryAudioSource
            // set.
            float volumeNeeded = musicVolume == 0 ? 0 : 1 / musicVolume * sfxVolume;

            primaryAudioSource.PlayOneShot(sfx, volumeNeeded);
        }

        public void Stop(TreeItem playEvent)
        {
            if (primaryAudioSource == null)
            {
                return;
            }
        }

        public void StopAll()
        {
            if (primaryAudioSource == null)
            {
                return;
            }

            // The early return checks only the effects source; setPrimaryAudioSource(GameObject)
            // sets it together with the music source.
            primaryAudioSource.Stop();
            primaryMusicSource.Stop();
        }
        
        
    }
}
