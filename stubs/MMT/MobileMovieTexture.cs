// Stand-in for the Mobile Movie Texture plug-in: the movie player component, only held by the game's screens.
using UnityEngine;

namespace MMT
{
    public class MobileMovieTexture : MonoBehaviour
    {
    }
}
