namespace Bellalix.Models.Music
{
    public enum MusicListType
    {
        Playlist = 0,
        Radiolist = 1,
        PodcastList = 2,
        Music,
        Musics,
        Podcast,
        Radios,
        MyPlaylist,
        Freeplay,
        LastPlayed
    }
}
