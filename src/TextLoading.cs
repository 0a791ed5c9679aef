/*
 * Animates loading dots on several Text elements. Play adds a dot and starts a timer of
 * 1/DotInsertRate seconds, Update calls Play again each time it expires, and Stop ends the loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLoading : MonoBehaviour {
  public Text[] TextElements;

  public int Dots = 3;
  public float DotInsertRate = 2f;

  private ObdeliaTimer timer;

  void Update() {
    if (timer != null && timer.TimerHasExpired) {
      Play();
    }
  }

  public void Play() {
    timer = ObdeliaTimer.StartGametimeTimer(1f / DotInsertRate);
    SetDotsOnAll();
  }

  public void Stop() {
    timer = null;
  }

  void SetDots(Text textElement) {
    // This checks the whole text length; with Dots at 3, the text cycles ".", "..", "..." and back
    // to ".".
    if (textElement.text.Length < Dots) {
      textElement.text += ".";
    } else {
      textElement.text = ".";
    }
  }

  void SetDotsOnAll() {
    foreach (var te in TextElements) {
      SetDots(te);
    }
  }
}
