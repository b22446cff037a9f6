/*
 * Static audio helper that also holds the current level number across scenes. Menu sounds reuse
 * one lazily created source, and player sounds each get a temporary object. Enemy sounds reuse one
 * cached source per sound id.
 */
using UnityEngine;

public static class LogicConnector
{
    private static GameObject soundObject;
    private static AudioSource audioSource;
    private static GameObject[] enemySoundObjects = new GameObject[5];
    public static int levelNumber {get; set;}
    public static void PlaySound(AudioClip clip) {
        // Unity reports destroyed objects as null, so the source is recreated after a scene
        // change.
        if (soundObject == null) {
            soundObject = new GameObject("Sound Object");
            audioSource = soundObject.AddComponent<AudioSource>();
        }
        audioSource.PlayOneShot(clip);
    }

    public static void PlayPlayerSound(AudioClip clip){
        GameObject tempObject = new GameObject("Indie Sound Object");
        AudioSource tempAS = tempObject.AddComponent<AudioSource>();
        tempAS.PlayOneShot(clip);
        // Destroyed once the clip has had time to finish.
        GameObject.Destroy(tempObject, clip.length);
    }

    public static void PlayEnemySound(int soundId){
        // soundId must be 0 to 4 for the five slots. Play restarts the clip rather than layering
        // copies.
        if (enemySoundObjects[soundId] == null){
            AudioClip clip = GameObject.FindObjectOfType<RoomCreation>().EnemySounds[soundId];
            enemySoundObjects[soundId] = GetSoundObject(soundId.ToString());
            enemySoundObjects[soundId].GetComponent<AudioSource>().clip = clip;
        } 
        enemySoundObjects[soundId].GetComponent<AudioSource>().Play();
    }

    private static GameObject GetSoundObject(string name){
        GameObject tempObject = new GameObject("Sound Object " + name);
        tempObject.AddComponent<AudioSource>();
        return tempObject;
    }
}
