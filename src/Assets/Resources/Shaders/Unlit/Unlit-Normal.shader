placeholder shader Shaders/Unlit/Unlit-Normal
