/* The data area merge and split windows (DaIndex, FormMergerSet, RecodeEntitySet and the windows they
   open): what the provider setters and getters of their models call. */
var DAMegrSplit = window.DAMegrSplit || {};

/* Closes the window that shows this page (or the page itself). */
DAMegrSplit.close = function () {
    var top = window.top;
    if (top !== window && top.jQuery && top.jQuery.ui && top.jQuery.ui.window) {
        top.jQuery.ui.window.close(null, top.jQuery(window.frameElement).closest('.ui-window'));
    } else {
        window.close();
    }
};

/* A model's pages of rows: SetPages takes the row count, GetPages gives the page count back to the
   server, SetTableButton the current page (its first/previous/next/last buttons). */
DAMegrSplit.pager = function (model, pageSize) {
    var pages = 1;
    $.extend(model, {
        SetPages: function (rows) {
            pages = Math.max(1, Math.ceil(rows / pageSize));
            $(this.elements).find('.totalpages').text(pages);
        },
        GetPages: function () { return pages; },
        SetTableButton: function (page) {
            page = parseInt(page, 10) || 1;
            var find = function (command) { return $(model.elements).find('[command="' + command + '"]'); };
            find('BtnFirst').add(find('BtnUp')).prop('disabled', page <= 1);
            find('BtnNext').add(find('BtnEnd')).prop('disabled', page >= pages);
            $(model.elements).find('input[name="TxtPage"], input[name="TxtMgrPage"], input[name="SplitTxtPage"]').val(page);
        }
    });
};

(function ($) {
    /* The merge/split window: 12 rows a page. */
    var main = $.m('DataAreaMegrAndSplit');
    DAMegrSplit.pager(main, 12);
    $.extend(main, {
        setTabDiv: function (tab) {
            $(this.elements).find('.tabdiv').hide().filter('[tab="' + tab + '"]').show();
        },
        /* [checked, total] under the list. */
        setTableBottom: function (texts) { $(this.elements).find('.tablebottom').text(texts.join(' ')); },
        onGetCheckedItems: function () {
            return $(this.elements).find('input.checkitem:checked').map(function () { return this.value; }).get();
        },
        GetSplitDataArea: function () { return $(this.elements).find('.dataareaoption').val(); },
        onRedirectUrl: function (url) { window.location.href = url; },
        IsShowLoading: function (status) { $(this.elements).find('.loading').toggle(status !== 'hide'); },
        SetSelectedAll: function (status) { $(this.elements).find('input.checkitem').prop('checked', status === 'true'); }
    });

    /* The units of the same code: 17 rows a page. */
    var recode = $.m('RecodeEntity');
    DAMegrSplit.pager(recode, 17);
    recode.onCloseWindow = DAMegrSplit.close;

    /* The merge settings of forms ("1") or documents ("0"). */
    $.m('FormMergerSetsModel').onSetMerger = function (status) {
        $(this.elements).find('.mergertype').text(status === '1' ? '表单' : '文档');
    };

    /* The target data area. */
    $.extend($.m('TargetDataAreaMModel'), {
        onClose: DAMegrSplit.close,
        ShowMsg: function (message) { jAlert(message, '提示'); },
        /* The area exists already: merging into it is confirmed by the user first. */
        Confirms: function () {
            var model = this;
            jConfirm('数据分区已存在，是否继续？', '提示', function (yes) {
                if (yes) model.command('ReStartProcess', $(model.elements).find('.newdataarea').val());
            });
        }
    });

    /* The split options. */
    $.extend($.m('SplitFormOptionsModel'), {
        onClose: DAMegrSplit.close,
        /* The scheme list's items (the list model's, sent with this answer) into the window's drop-down. */
        onBingSchemeChange: function () {
            var list = $.m('SplitOptionScheme').provider, select = $(this.elements).find('select.schemelist').empty();
            $.each(list.Items || [], function (i, item) { $('<option/>').val(item.Name).text(item.Html).appendTo(select); });
            select.val((list.SelectedKeys || [])[0]);
        },
        /* "set": a scheme is chosen (it can be deleted); "all": none. */
        SchemeButtonChange: function (status) { $(this.elements).find('[command="OptionSchemeDel"]').prop('disabled', status !== 'set'); }
    });
})(jQuery);
