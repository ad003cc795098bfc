/*
 * Only three values exist, 0 to 2, and every other name is an alias. A switch therefore cannot
 * have separate cases for Music, MyPlaylist or LastPlayed.
 */
namespace Bellalix.Models.Music
{
    public enum MusicListType
    {
        Playlist = 0,
        Radiolist = 1,
        PodcastList = 2,
        Music = Playlist,
        Musics = Playlist,
        Podcast = PodcastList,
        Radios = Radiolist,
        MyPlaylist = Playlist,
        Freeplay = Playlist,
        LastPlayed = Playlist
    }
}
