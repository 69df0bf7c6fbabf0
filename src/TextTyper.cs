/*
 * Types out a UI text one character at a time after a delay, with an optional typewriter sound and
 * an image that appears when typing begins. A typer with waitFor set holds off until that typer
 * reports isComplete, so several can play in sequence.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public class TextTyper : MonoBehaviour {
    public float Delay = 2f;
    public Text ourText;
    public Image ourImage;
    string TextStore;
    public bool DoSound = true;
    public TextTyper waitFor;
    public bool isComplete;
    bool isStarted;

    void Start() {
        TextStore = ourText.text;
        ourText.text = string.Empty;
        if (ourImage != null) {
            ourImage.enabled = false;
        }
    }

    /// <summary>
    /// Takes whatever ourText holds now as the new content, so the new text must be assigned before
    /// calling this.
    /// </summary>
    public void Restart() {
        StopCoroutine("GO");
        TextStore = ourText.text;
        isStarted = false;
        isComplete = false;
        ourText.text = string.Empty;
        if (ourImage != null) {
            ourImage.enabled = false;
        }
    }

    void Update() {
        if (waitFor != null) {
            if (waitFor.isComplete && !isStarted) {
                StartCoroutine("GO");
                isStarted = true;
            }
        }
        else {
            if (!isStarted) {
                StartCoroutine("GO");
                isStarted = true;
            }
        }
    }

    IEnumerator GO() {
        yield return new WaitForSeconds(Delay);
        int i = 0;

        if (ourImage != null) {
            ourImage.enabled = true;
        }

        // Appends one character, then waits a random 0.04 to 0.08 seconds.
        while (i < TextStore.Length) {
            ourText.text += TextStore[i];
            i++;
            if (DoSound) {
                AudioController.Play("Typewriter", transform);
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(.04f, .08f));
        }

        isComplete = true;
    }
}
