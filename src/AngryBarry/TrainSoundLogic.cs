/*
 * Supplies volume and pitch for a looping train sound, choosing both from the level's tunnel state
 * each time the audio system calls Update. Play and Stop are plain flags for the audio system.
 */
using Microsoft.Xna.Framework;
using TelneRia.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AngryBarry
{
     class TrainSoundLogic : SoundLogicUnit
     {
          bool mDelete;
          bool mPaused;
          float mPitch;
          bool mPlay;
          bool mStop;
          float mVolume = 1f;

          TrainLevel mLevel;

          #region Properties

          public bool Play
          {
               get
               {
                    return mPlay;
               }
               set
               {
                    mPlay = value;
               }
          }

          public bool Stop
          {
               get
               {
                    return mStop;
               }
               set
               {
                    mStop = value;
               }
          }

          public bool DeleteMe
          {
               get
               {
                    return mDelete;
               }
          }

          public bool Paused
          {
               get
               {
                    return mPaused;
               }
          }

          public float Volume
          {
               get
               {
                    return mVolume;
               }
          }

          public float Pitch
          {
               get
               {
                    return mPitch;
               }
          }

          #endregion Properties

          public TrainSoundLogic(TrainLevel mLevel)
          {
               this.mLevel = mLevel;
          }


          public SoundEffectInstance Initalize(SoundEffect mSound)
          {
               // Starts the sound looping at full volume, zero pitch and centred pan.
               SoundEffectInstance soundEffectInstance = mSound.Play(1f, 0f, 0f, true);
               return soundEffectInstance;
          }

          public void Update()
          {
               // Inside a tunnel, the sound plays at full volume with pitch raised to 0.33.
               // Outside, the volume drops to 0.33 and the pitch returns to 0.
               if (mLevel.InTunnel)
               {
                    mVolume = 1;
                    mPitch = 0.33f;
               }
               else
               {
                    mVolume = 0.33f;
                    mPitch = 0f;
               }
          }

     }
}
