// Stand-in for the FreeParallax asset package: parallax is rendering, and is not done here.
public class FreeParallax : UnityEngine.MonoBehaviour {
    public void SetupElements() {}
}
