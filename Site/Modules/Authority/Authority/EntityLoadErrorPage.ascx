<%@ Control Language="C#" %>
<div class="entityloaderror">单位树加载失败。</div>
