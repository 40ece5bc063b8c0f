namespace A {
    public enum HNP {
        None = 0,
        Library = 1,
        Camera = 2,
        Download = 3,
        Virtual = 4,
        MyStream = 5,
        SharedStream = 6,
        CloudCamera = 7,
        RecentlyDeleted = 8,
    }
}
